/*
 * Tests the service dialog reached by Add or by a grid row's Edit on a template page. Each test
 * makes a new template and works through the dialog: Load the typed service, district and account
 * class, or pick them in the popup. It then fills fields and clicks Check or Save. The expected
 * defaults, labels, ranges and messages come from the server's stored definitions for WATER, GARB,
 * SEWER and acct, so the tests depend on that data. A successful Save returns to
 * ManageAddressTemplate.aspx. A refused one stays on AddressTemplateServicePage.aspx.
 */
using System.Linq;
using Xunit;

// The service dialog: Load/Edit of a definition, its popup, the field checks, Save of a new or existing service.
public class ServiceTests
{
	const string Grid = "gdAddressTemplateServices";

	// A new template's service dialog for a new service.
	static Browser NewService(Browser b, string prefix) => b.CreateTemplate(Browser.NewId(prefix)).Click("Add");

	static Browser Load(Browser b, string service, string district = "D1", string cls = "RES") =>
		b.Set("ebService", service).Set("ebDistrict", district).Set("ebAccountClass", cls).Click("Load");

	[Fact]
	public void LoadShowsTheDefinitionsFieldsAndEditGoesBackToLoad()
	{
		using (var b = new Browser())
		{
			Load(NewService(b, "load"), "water", "d1", "res");
			Assert.EndsWith("/Billing/AddressTemplateServicePage.aspx", b.Url.AbsolutePath);
			Assert.Equal("", b.Messages);
			Assert.Equal(new[] { "WATER", "D1", "RES" }, new[] { "ebService", "ebDistrict", "ebAccountClass" }.Select(b.Value));
			// After a successful Load the three boxes are locked and Edit replaces Load.
			Assert.True(b.Disabled("ebService") && b.Disabled("ebDistrict") && b.Disabled("ebAccountClass"));
			Assert.Contains("Edit", b.ButtonTexts);
			Assert.True(b.Checked("chkIncInBuilderAccount"));
			Assert.Equal(new[] { "W1", "W2", "80", "Consumption_And_Impervious_Area", "2", "7.5", "2", "3" },
				new[] { "ebClass1", "ebClass2", "ebConsumptionBillable", "ebServiceType", "ebServiceField1", "ebServiceField2", "ebQtyItemAtAddress2", "ebQtyItemAtAddress3" }.Select(b.Value));
			Assert.Equal("Meter size", b.Text("lblServiceField1"));
			Assert.Equal("(1-10)", b.Text("lblQtyItemRange2"));
			Assert.Equal("(2-?)", b.Text("lblQtyItemRange3"));

			// Edit unlocks the three boxes and brings Load back, so a different service can be
			// loaded.
			b.Click("Edit");
			Assert.Contains("Load", b.ButtonTexts);
			Assert.False(b.Disabled("ebService"));

			Load(b, "GARB");
			Assert.Equal("", b.Messages);
			Assert.Equal(new[] { "G1", "100", "Impervious_Area", "2", "1", "2" },
				new[] { "ebClass1", "ebImperviousArea", "ebServiceType", "ebNumberOfPickups2", "ebGarbageItemQtyAtAddress2", "ebGarbageItemQtyAtAddress3" }.Select(b.Value));
			Assert.False(b.Has("ebQtyItemAtAddress2"));
			Assert.Equal("(0-5)", b.Text("lblGarbageItemField2"));
			Assert.Equal("(2-?)", b.Text("lblGarbageItemField3"));
			Assert.Equal("None", b.Text("lblNone"));
		}
	}

	/// <summary>
	/// Each case starts on a template that already holds WATER/D1/RES. So "water/d1/res" trips the
	/// duplicate check, while WATER/D2 has no definition. After a refusal the dialog stays in Load
	/// mode with no definition fields.
	/// </summary>
	[Theory]
	[InlineData("", "D1", "RES", "Service is required.")]
	[InlineData("WATER", "D2", "RES", "No service definition matches this service, district and account class.")]
	[InlineData("NOPE", "D1", "RES", "No service definition matches this service, district and account class.")]
	[InlineData("acct", "d1", "res", "This service is account based and cannot be added to an address template.")]
	[InlineData("water", "d1", "res", "This service is already on the address template.")]
	public void LoadRefusesABadDefinition(string service, string district, string cls, string message)
	{
		using (var b = new Browser())
		{
			b.CreateTemplate(Browser.NewId("bad")).AddService("WATER", "D1", "RES").Click("Add");
			Load(b, service, district, cls);
			Assert.Equal(message, b.Messages);
			Assert.Contains("Load", b.ButtonTexts);
			Assert.False(b.Disabled("ebService"));
			Assert.False(b.Has("ebServiceField1"));
		}
	}

	[Fact]
	public void PopupPicksADefinitionIntoTheDialog()
	{
		using (var b = new Browser())
		{
			NewService(b, "pop").Click("...");
			Assert.Equal(new[] { "WATER D1 RES", "GARB D1 RES", "SEWER D2 COM" },
				b.Rows("gdServiceDefinition").Select(r => string.Join(" ", r.Skip(1).Take(3))));
			b.Pick("gdServiceDefinition", "2").Click("Select");
			Assert.EndsWith("/Billing/AddressTemplateServicePage.aspx", b.Url.AbsolutePath);
			Assert.Equal(new[] { "WATER", "D1", "RES" }, new[] { "ebService", "ebDistrict", "ebAccountClass" }.Select(b.Value));
			Assert.Contains("Load", b.ButtonTexts);
			b.Click("Load");
			// Select only fills the three boxes. The definition's fields appear only after Load.
			Assert.Equal("2", b.Value("ebServiceField1"));
		}
	}

	[Fact]
	public void CheckShowsTheAllowedValuesOfAServiceField()
	{
		using (var b = new Browser())
		{
			// 3 is not in WATER's allowed list 1, 2, 4, so Check shows the list beside the box
			// without saving.
			Load(NewService(b, "chk"), "WATER").Set("ebServiceField1", "3").Click("Check");
			Assert.Equal("The value must be one of: 1, 2, 4.", b.MessageBeside("ebServiceField1"));
			b.Set("ebServiceField1", "4").Click("Check");
			Assert.Equal("", b.Messages);
		}
	}

	[Fact]
	public void SaveRefusesAServiceFieldValueNotInItsList()
	{
		using (var b = new Browser())
		{
			Load(NewService(b, "sfv"), "WATER").Set("ebServiceField1", "3").Set("ebServiceField2", "123").Click("Save");
			Assert.EndsWith("/Billing/AddressTemplateServicePage.aspx", b.Url.AbsolutePath);
			Assert.Equal("The value must be one of: 1, 2, 4.", b.MessageBeside("ebServiceField1"));
			Assert.Equal("", b.MessageBeside("ebServiceField2"));
			b.Set("ebServiceField1", "1").Click("Save");
			Assert.Equal(new[] { "1", "WATER" }, b.Rows(Grid).Single().Take(2));
		}
	}

	[Fact]
	public void SaveBeforeLoadIsRefused()
	{
		using (var b = new Browser())
		{
			NewService(b, "nol").Set("ebService", "WATER").Set("ebDistrict", "D1").Set("ebAccountClass", "RES").Click("Save");
			Assert.Equal("Click Load to load the service definition before saving.", b.Messages);
			// Edit after Load drops the loaded state, so Save is refused again until the next
			// Load.
			Load(b, "WATER").Click("Edit").Click("Save");
			Assert.Equal("Click Load to load the service definition before saving.", b.Messages);
			Assert.EndsWith("/Billing/AddressTemplateServicePage.aspx", b.Url.AbsolutePath);
		}
	}

	[Theory]
	[InlineData("WATER", "ebQtyItemAtAddress2", "11", "The quantity must be between 1 and 10.")]
	[InlineData("WATER", "ebQtyItemAtAddress2", "0", "The quantity must be between 1 and 10.")]
	[InlineData("WATER", "ebQtyItemAtAddress3", "1", "The quantity must be at least 2.")]
	[InlineData("GARB", "ebGarbageItemQtyAtAddress2", "6", "The quantity must be between 0 and 5.")]
	[InlineData("GARB", "ebGarbageItemQtyAtAddress3", "1", "The quantity must be at least 2.")]
	public void SaveRefusesAQuantityOutOfItsRange(string service, string box, string value, string message)
	{
		using (var b = new Browser())
		{
			Load(NewService(b, "rng"), service).Set(box, value).Click("Save");
			Assert.EndsWith("/Billing/AddressTemplateServicePage.aspx", b.Url.AbsolutePath);
			Assert.Equal(message, b.Messages);
		}
	}

	[Fact]
	public void SaveStoresTheServiceAndAddsItsRowToTheGrid()
	{
		using (var b = new Browser())
		{
			Load(NewService(b, "sav"), "WATER").Set("ebServiceField1", "4").Set("ebServiceField2", "")
				.Set("ebQtyItemAtAddress2", "10").Set("ebQtyItemAtAddress3", "9").Click("Save");
			Assert.EndsWith("/Billing/ManageAddressTemplate.aspx", b.Url.AbsolutePath);
			Assert.Equal(new[] { "1", "WATER", "D1", "RES", "True", "True", "False" }, b.Rows(Grid).Single().Take(7));

			// The second service gets order number 2, after WATER.
			Load(b.Click("Add"), "GARB").Set("ebNumberOfPickups2", "3").Set("ebGarbageItemQtyAtAddress2", "0").Click("Save");
			Assert.Equal(new[] { "2", "GARB", "D1", "RES", "False", "True", "True" }, b.Rows(Grid)[1].Take(7));

			b.Click("Edit", b.Rows(Grid)[0].Last());
			Assert.Equal(new[] { "4", "7.5", "10", "9" },
				new[] { "ebServiceField1", "ebServiceField2", "ebQtyItemAtAddress2", "ebQtyItemAtAddress3" }.Select(b.Value));
			// Cancel returns to the template page without saving, so row 1's Edit opens GARB with
			// its stored values.
			b.Click("Cancel").Click("Edit", b.Rows(Grid)[1].Last());
			Assert.Equal(new[] { "3", "0", "2" }, new[] { "ebNumberOfPickups2", "ebGarbageItemQtyAtAddress2", "ebGarbageItemQtyAtAddress3" }.Select(b.Value));
		}
	}

	[Fact]
	public void EditFromTheGridShowsAndStoresTheServiceKeepingItsOrder()
	{
		using (var b = new Browser())
		{
			// The extra name/value pair sets ebQtyItemAtAddress2 to 5 before AddService saves
			// WATER as the second row.
			b.CreateTemplate(Browser.NewId("edt")).AddService("SEWER", "D2", "COM").AddService("WATER", "D1", "RES", "ebQtyItemAtAddress2", "5");
			b.Click("Edit", b.Rows(Grid)[1].Last());
			Assert.EndsWith("/Billing/AddressTemplateServicePage.aspx", b.Url.AbsolutePath);
			// Editing an existing service hides both Load and Edit and keeps the three boxes
			// locked, so its definition can't change.
			Assert.DoesNotContain("Load", b.ButtonTexts);
			Assert.DoesNotContain("Edit", b.ButtonTexts);
			Assert.True(b.Disabled("ebService") && b.Disabled("ebDistrict") && b.Disabled("ebAccountClass"));
			Assert.Equal(new[] { "WATER", "2", "5", "3" }, new[] { "ebService", "ebServiceField1", "ebQtyItemAtAddress2", "ebQtyItemAtAddress3" }.Select(b.Value));

			b.Check("chkIncInBuilderAccount", false).Set("ebServiceField1", "1").Set("ebQtyItemAtAddress2", "6").Click("Save");
			Assert.EndsWith("/Billing/ManageAddressTemplate.aspx", b.Url.AbsolutePath);
			// Saving the edited WATER row keeps SEWER at order 1 and WATER at 2.
			Assert.Equal("1 SEWER", string.Join(" ", b.Rows(Grid)[0].Take(2)));
			Assert.Equal(new[] { "2", "WATER", "D1", "RES", "False", "True", "False" }, b.Rows(Grid)[1].Take(7));
			b.Click("Edit", b.Rows(Grid)[1].Last());
			Assert.Equal(new[] { "1", "6" }, new[] { "ebServiceField1", "ebQtyItemAtAddress2" }.Select(b.Value));
			Assert.False(b.Checked("chkIncInBuilderAccount"));
		}
	}
}
