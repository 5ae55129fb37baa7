/*
 * Drives the Create Address Template page through the Browser helper and checks the results by
 * messages, field states and grid rows. The checks cover how the Template ID is validated and
 * normalized, that duplicates are refused, that a second save updates the template, and how
 * services grid edits and display order reach the store. Each test opens its own Browser in a
 * using block and takes its IDs from Browser.NewId.
 */
using System.Linq;
using Xunit;

// The template page (Create Address Template): create, save again, the services grid (delete, reorder, order).
public class TemplateTests
{
	/// <summary>
	/// Besides naming the grid, this ID's absence from the page HTML is how the tests tell that no
	/// services grid was rendered.
	/// </summary>
	const string Grid = "gdAddressTemplateServices";
	const string Duplicate = "An address template with this Template ID already exists.";

	/// <summary>
	/// Joins each row's first four cells with spaces, so a row reads "1 WATER D1 RES" with the
	/// display order first; the fifth cell is checked separately.
	/// </summary>
	static string[] Services(Browser b) => b.Rows(Grid).Select(r => string.Join(" ", r.Take(4))).ToArray();

	[Fact]
	public void CreateRefusesAnEmptyIdThenSavesTheTrimmedUpperCasedId()
	{
		using (var b = new Browser().Start("Create Address Template"))
		{
			b.Set("ebTemplateID", "").Set("ebDesc", "Main street").Click("Save");
			// An empty ID gets a message beside the field, the field stays editable, and no grid
			// appears.
			Assert.Equal("A value is required.", b.MessageBeside("ebTemplateID"));
			Assert.False(b.Disabled("ebTemplateID"));
			Assert.DoesNotContain(Grid, b.Html);

			var id = Browser.NewId("new");
			// The padded ID is expected back trimmed and upper-cased after the save.
			b.Set("ebTemplateID", "  " + id + " ").Set("ebBillingCycle", "M1").Set("ebArea", "North")
				.Set("ebAccountClass", "RES").Set("ebGroup", "G").Set("ebSubGroup", "S").Click("Save");
			Assert.Equal("", b.Messages);
			Assert.Equal(id.ToUpper(), b.Value("ebTemplateID"));
			// A successful create locks the ID and shows an empty grid with an Add button.
			Assert.True(b.Disabled("ebTemplateID"));
			Assert.Empty(b.Rows(Grid));
			Assert.Contains("Add", b.ButtonTexts);

			b.Start("Lookup Address Templates").Set("ebTemplateID", id).Click("Search");
			// Lookup columns run ID, description, billing cycle, account class, area, group,
			// subgroup, which is not the order they were entered.
			Assert.Equal(new[] { id.ToUpper(), "Main street", "M1", "RES", "North", "G", "S" }, b.Rows("gdLookupAddrTmplt").Single().Take(7));
		}
	}

	[Fact]
	public void DuplicateTemplateIdIsRefusedOnCreateAndByTheUpdateRuleWhileTheOwnIdSaves()
	{
		using (var b = new Browser())
		{
			var first = Browser.NewId("dup");
			var second = Browser.NewId("dup");
			b.CreateTemplate(first).CreateTemplate(second);

			// Typed as is, in lower case, or padded with spaces: each is the same ID once trimmed and upper-cased.
			var accepted = new[] { first, first.ToLower(), "  " + first + " " }.Where(typed =>
			{
				b.Start("Create Address Template").Set("ebTemplateID", typed).Click("Save");
				// A variant counts as accepted unless the duplicate message shows, the ID stays
				// editable and no grid appears, so the assert below names any variant that got
				// through.
				return b.MessageBeside("ebTemplateID") != Duplicate || b.Disabled("ebTemplateID") || b.Html.Contains(Grid);
			}).ToList();
			Assert.Empty(accepted);

			b.OpenTemplate(second).Click("Edit").Set("ebTemplateID", first).Click("Save");
			Assert.Equal(Duplicate, b.MessageBeside("ebTemplateID"));
			// Refresh reloads the template, showing that the refused rename stored nothing.
			b.Click("Refresh");
			Assert.Equal(second.ToUpper(), b.Value("ebTemplateID"));

			// Saving a template under its own ID is not a duplicate.
			b.Click("Edit").Set("ebTemplateID", second).Set("ebDesc", "kept").Click("Save");
			Assert.Equal("", b.Messages);
			b.Click("Refresh");
			Assert.Equal("kept", b.Value("ebDesc"));
		}
	}

	[Fact]
	public void SaveAfterCreateUpdatesTheTemplate()
	{
		using (var b = new Browser())
		{
			var id = Browser.NewId("upd");
			b.CreateTemplate(id).AddService("WATER", "D1", "RES").Set("ebDesc", "changed").Set("ebArea", "South").Click("Save");
			Assert.Equal("", b.Messages);
			Assert.Equal(new[] { "1 WATER D1 RES" }, Services(b));

			b.OpenTemplate(id);
			Assert.Equal("changed", b.Value("ebDesc"));
			Assert.Equal("South", b.Value("ebArea"));
			Assert.Equal(new[] { "1 WATER D1 RES" }, Services(b));
		}
	}

	[Fact]
	public void DeleteRemovesTheServiceFromTheGridAndTheStore()
	{
		using (var b = new Browser())
		{
			var id = Browser.NewId("del");
			b.CreateTemplate(id).AddService("WATER", "D1", "RES").AddService("SEWER", "D2", "COM");
			b.Click("Delete", b.Rows(Grid)[0].Last());
			Assert.Equal(new[] { "2 SEWER D2 COM" }, Services(b));

			// Its service may be added again: it is no longer on the template.
			b.AddService("WATER", "D1", "RES");
			// The re-added service gets 3, not 1: the highest remaining order is 2, plus one.
			Assert.Equal(new[] { "2 SEWER D2 COM", "3 WATER D1 RES" }, Services(b));
			b.OpenTemplate(id);
			Assert.Equal(new[] { "2 SEWER D2 COM", "3 WATER D1 RES" }, Services(b));
		}
	}

	[Fact]
	public void DeleteOfKeyOneIsRefused()
	{
		using (var b = new Browser())
		{
			b.CreateTemplate(Browser.NewId("dk")).AddService("WATER", "D1", "RES");
			// Sends a delete for key 1 directly instead of clicking a row button; the row must
			// survive.
			b.Send("del|uccAddressTemplateServicesView$" + Grid + "|1");
			Assert.Equal("No saved service was chosen to delete.", b.Messages);
			Assert.Equal(new[] { "1 WATER D1 RES" }, Services(b));
		}
	}

	[Fact]
	public void ReorderThenSaveStoresTheNewDisplayOrder()
	{
		using (var b = new Browser())
		{
			var id = Browser.NewId("ord");
			b.CreateTemplate(id).AddService("WATER", "D1", "RES").AddService("SEWER", "D2", "COM").AddService("GARB", "D1", "RES");
			// Down on row 0 swaps it with row 1, and the orders are renumbered by position.
			b.Click("Down", b.Rows(Grid)[0].Last());
			Assert.Equal(new[] { "1 SEWER D2 COM", "2 WATER D1 RES", "3 GARB D1 RES" }, Services(b));
			b.Click("Up", b.Rows(Grid)[2].Last());
			Assert.Equal(new[] { "1 SEWER D2 COM", "2 GARB D1 RES", "3 WATER D1 RES" }, Services(b));
			b.Click("Save");
			Assert.Equal("", b.Messages);

			b.OpenTemplate(id);
			Assert.Equal(new[] { "1 SEWER D2 COM", "2 GARB D1 RES", "3 WATER D1 RES" }, Services(b));
		}
	}

	[Fact]
	public void DisplayOrderIsMaxPlusOneOnAddAndKeptOnEdit()
	{
		using (var b = new Browser())
		{
			b.CreateTemplate(Browser.NewId("max")).AddService("WATER", "D1", "RES").AddService("SEWER", "D2", "COM").AddService("GARB", "D1", "RES");
			b.Click("Delete", b.Rows(Grid)[1].Last());
			b.AddService("SEWER", "D2", "COM");
			// Trace: 1, 2, 3; deleting 2 leaves 1, 3; the add gets 3 + 1 = 4.
			Assert.Equal(new[] { "1 WATER D1 RES", "3 GARB D1 RES", "4 SEWER D2 COM" }, Services(b));

			// An unsaved reorder, then an edit of the moved row: the grid's order is kept.
			b.Click("Down", b.Rows(Grid)[0].Last());
			b.Click("Edit", b.Rows(Grid)[1].Last()).Check("chkIncInBuilderAccount", false).Click("Save");
			// The reorder renumbers all three rows, so SEWER drops from 4 to 3, and the edit keeps
			// GARB before WATER.
			Assert.Equal(new[] { "1 GARB D1 RES", "2 WATER D1 RES", "3 SEWER D2 COM" }, Services(b));
			// The unchecked flag shows as "False" in the fifth cell of the edited row.
			Assert.Equal("False", b.Rows(Grid)[1][4]);
		}
	}
}
