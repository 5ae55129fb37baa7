/*
 * Tests the start page, the lookup and its Template ID picker, and the viewer that opens a result.
 * Each test uses a new Browser, so it has its own cookie container and session. It creates its own
 * templates with IDs from NewId, so rows from other tests and runs don't collide. Every Click
 * posts the form of the page loaded last, so steps only work in the order written.
 */
using System.Linq;
using Xunit;

// The start page, the lookup with its Template ID picker, and a template opened from the lookup (info viewer).
public class LookupTests
{
	const string Results = "gdLookupAddrTmplt";
	static readonly string[] Boxes = { "ebTemplateID", "ebDesc", "ebBillingCycle", "ebAccountClass", "ebArea", "ebGroup", "ebSubGroup" };

	// The value of a box of template id: the ID itself, or the ID followed by the box's name.
	static string V(string id, string box) => box == "ebTemplateID" ? id : id + box;

	[Fact]
	public void StartPageOpensBothApplets()
	{
		using (var b = new Browser())
		{
			b.Start("Lookup Address Templates");
			Assert.Equal("/Host.aspx", b.Url.AbsolutePath);
			Assert.Equal("Lookup Address Templates", b.Title);
			b.Start("Create Address Template");
			Assert.Equal("/Billing/ManageAddressTemplate.aspx", b.Url.AbsolutePath);
			Assert.Equal("", b.Value("ebTemplateID"));
			Assert.False(b.Disabled("ebTemplateID"));
			Assert.Equal(new[] { "Save" }, b.ButtonTexts);
		}
	}

	[Fact]
	public void LookupSearchesByEachCriterion()
	{
		using (var b = new Browser())
		{
			// Upper-cased because result cells are compared as upper case, just as OpenTemplate
			// does with id.ToUpper().
			var id = Browser.NewId("lk").ToUpper();
			foreach (var t in new[] { id + "A", id + "B" })
			{
				b.Start("Create Address Template");
				// Each box gets its own value, e.g. template "XB" gets ebDesc "XBebDesc". A search
				// on one box can then match only that template.
				foreach (var box in Boxes) b.Set(box, V(t, box));
				b.Click("Save");
			}
			b.Start("Lookup Address Templates");
			Assert.Equal("Lookup Address Templates", b.Title);
			Assert.DoesNotContain("Select", b.ButtonTexts);
			foreach (var box in Boxes)
			{
				// Clears every box, including the one searched last, so only one criterion is
				// active in each search.
				foreach (var other in Boxes) b.Set(other, "");
				b.Set(box, V(id + "B", box)).Click("Search");
				Assert.Equal(Boxes.Select(x => V(id + "B", x)), b.Rows(Results).Single().Take(7));
			}
			// ebSubGroup was the last box set by the loop. Clearing it leaves only the shared ID
			// start, and both A and B are expected back.
			b.Set("ebSubGroup", "").Set("ebTemplateID", id).Click("Search");
			Assert.Equal(new[] { id + "A", id + "B" }, b.Rows(Results).Select(r => r[0]).OrderBy(x => x));
		}
	}

	[Fact]
	public void KeyOneRowIsNeverListed()
	{
		using (var b = new Browser())
		{
			b.CreateTemplate(Browser.NewId("k"));
			b.Start("Lookup Address Templates").Click("Search");
			Assert.NotEmpty(b.Rows(Results));
			// Last() is the row key, taken from its button or radio value. Rows with key "1" or an
			// empty ID must not be listed.
			Assert.DoesNotContain(b.Rows(Results), r => r.Last() == "1" || r[0] == "");
			b.Click("...").Click("Search");
			Assert.NotEmpty(b.Rows("gdTemplateID"));
			Assert.DoesNotContain(b.Rows("gdTemplateID"), r => r.Last() == "1" || r[1] == "");
		}
	}

	[Fact]
	public void TemplateIdPickerWritesTheChosenIdIntoTheLookup()
	{
		using (var b = new Browser())
		{
			var id = Browser.NewId("pk").ToUpper();
			// "Q" + id doesn't start with id. The picker, filtered by the lookup's box, must list
			// only the X and Y templates.
			b.CreateTemplate(id + "X").CreateTemplate(id + "Y").CreateTemplate("Q" + id);
			b.Start("Lookup Address Templates").Set("ebTemplateID", id).Click("...");
			Assert.Equal(new[] { id + "X", id + "Y" }, b.Rows("gdTemplateID").Select(r => r[1]).OrderBy(x => x));
			b.Set("ebTemplateID", id + "Y").Click("Search");
			var row = b.Rows("gdTemplateID").Single();
			Assert.Equal(id + "Y", row[1]);
			// Pick checks the radio whose value is Y's key, then Select returns to the lookup with
			// that ID in the box.
			b.Pick("gdTemplateID", row.Last()).Click("Select");
			Assert.Equal("Lookup Address Templates", b.Title);
			Assert.Equal(id + "Y", b.Value("ebTemplateID"));
		}
	}

	[Fact]
	public void OpenedTemplateIsReadOnlyWalksTheResultsAndSavesOnClose()
	{
		using (var b = new Browser())
		{
			var id = Browser.NewId("ov").ToUpper();
			b.CreateTemplate(id + "A").AddService("WATER", "D1", "RES").AddService("SEWER", "D2", "COM");
			b.Click("Down", b.Rows("gdAddressTemplateServices")[0].Last()).Click("Save");
			b.CreateTemplate(id + "B");
			b.Start("Lookup Address Templates").Set("ebTemplateID", id).Click("Search");
			b.Click("Open", b.Rows(Results).Single(r => r[0] == id + "B").Last());
			Assert.Equal(id + "B", b.Value("ebTemplateID"));
			// B is the later of the two results, so Next is disabled. After Previous moves to A,
			// Previous is disabled instead.
			Assert.Equal(new[] { "Previous", "Next (disabled)", "Edit", "Close", "Refresh", "Cancel", "Save" }, b.ButtonTexts);
			Assert.Empty(b.Rows("gdAddressTemplateServices"));

			b.Click("Previous");
			Assert.Equal(id + "A", b.Value("ebTemplateID"));
			Assert.True(Boxes.All(b.Disabled));
			Assert.Equal(new[] { "Previous (disabled)", "Next", "Edit", "Close", "Refresh", "Cancel", "Save" }, b.ButtonTexts);
			Assert.Equal(new[] { "1 SEWER", "2 WATER" }, b.Rows("gdAddressTemplateServices").Select(r => r[0] + " " + r[1]));

			b.Click("Next").Click("Edit");
			Assert.Equal(id + "B", b.Value("ebTemplateID"));
			Assert.False(b.Disabled("ebDesc"));
			b.Set("ebDesc", "closed").Click("Close");
			Assert.Equal("Lookup Address Templates", b.Title);
			b.OpenTemplate(id + "B");
			Assert.Equal("closed", b.Value("ebDesc"));
		}
	}

	[Fact]
	public void RefreshReloadsTheStoredTemplateAndCancelClosesIt()
	{
		using (var b = new Browser())
		{
			// Not upper-cased, because OpenTemplate upper-cases the ID itself when matching the
			// result row.
			var id = Browser.NewId("rf");
			// Refresh throws away the unsaved description and shows "d " + id, which
			// CreateTemplate stored.
			b.CreateTemplate(id).OpenTemplate(id).Click("Edit").Set("ebDesc", "not saved").Click("Refresh");
			Assert.Equal("d " + id, b.Value("ebDesc"));
			b.Click("Cancel");
			Assert.Equal("Lookup Address Templates", b.Title);
			Assert.Equal("/Host.aspx", b.Url.AbsolutePath);
		}
	}
}
