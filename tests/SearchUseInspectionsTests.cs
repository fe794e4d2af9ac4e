/*
 * Drives the use inspection search applet through its criteria, its two lookup popups and its
 * two-step delete. OpenSearch loads the page and Criteria builds the search form, and every other
 * post in a test starts from the page that the previous post returned. The popups write the picked
 * code or number back into the box that opened them and leave the other criteria as they were.
 * Delete checks the tick count before asking, and checks for dependent records only after
 * confirmation.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace Welririx.CDR.Use.Tests
{
	/// <summary>
	/// Search use inspections, delete one, through the shell and the pages.
	/// </summary>
	public class SearchUseInspectionsTests : IDisposable
	{
		/// <summary>
		/// The grid's id ends with this name; Browser.Rows matches on that ending, so the view
		/// prefix is not needed.
		/// </summary>
		private const string m_Grid = "gUseInspections";
		private readonly WebHost m_Web;

		/// <summary>
		/// xUnit runs this constructor once per test, so each test gets an untouched copy of the
		/// sample data.
		/// </summary>
		public SearchUseInspectionsTests()
		{
			m_Web = new WebHost(WebHost.Sample);
		}

		public void Dispose()
		{
			m_Web.Dispose();
		}

		private Browser OpenSearch()
		{
			return m_Web.NewBrowser().Get("/Applet.aspx?applet=Welririx.CDR.Use.SearchUseInspectionsApplet");
		}

		/// <summary>
		/// All five criteria are always posted, so blank strings clear values kept from the
		/// previous search; a null no-result entry drops the checkbox.
		/// </summary>
		private static Dictionary<string, string> Criteria(string type = "", string assignee = "", string from = "", string to = "", bool noResult = false)
		{
			Dictionary<string, string> f = new Dictionary<string, string>
			{
				{ "view$ebInspType", type },
				{ "view$ebAssignedTo", assignee },
				{ "view$srScheduledDate$from", from },
				{ "view$srScheduledDate$to", to },
				{ "view$cbNoResultRecorded", noResult ? "on" : null }
			};
			return f;
		}

		private static List<string> Keys(Browser b)
		{
			return b.Rows(m_Grid).Select(r => r.Split('|')[0]).ToList();
		}

		[Fact]
		public void SearchFindsExactlyTheMatchingInspectionsAndHidesTheAssetControl()
		{
			Browser b = OpenSearch();
			// Nothing labelled Assets is shown, on opening or after any search below.
			Assert.DoesNotContain("Assets", b.Text);

			Assert.Equal(new[] { "2", "5", "6" }, Keys(b.Post("PerformSearch|view_btnSearch", Criteria(type: "FIN"))));
			// Inspection 5 is of type FIN but already has a result, so the no-result box removes
			// it.
			Assert.Equal(new[] { "2", "6" }, Keys(b.Post("PerformSearch|view_btnSearch", Criteria(type: "FIN", noResult: true))));
			Assert.Equal(new[] { "4" }, Keys(b.Post("PerformSearch|view_btnSearch", Criteria(assignee: "MBROWN"))));
			Assert.Equal(new[] { "4", "6" }, Keys(b.Post("PerformSearch|view_btnSearch", Criteria(from: "2026-12-16", to: "2026-12-18"))));
		}

		[Fact]
		public void InspectionTypePopupPutsThePickedCodeIntoTheSearch()
		{
			// Opening the popup with a code already typed does not limit what the popup's own
			// search finds.
			Browser b = OpenSearch().Post("ShowInspectionAppTypePopup|view_ebInspType", Criteria(type: "XX"));
			Assert.Empty(b.Post("PerformSearch|view_btnSearch", new Dictionary<string, string> { { "view$Editbox1", "ZZ" } }).Rows("gdSearch"));
			List<string> types = b.Post("PerformSearch|view_btnSearch", new Dictionary<string, string> { { "view$Editbox1", "F" } }).Rows("gdSearch");
			// The F search returns three codes, in the order shown.
			Assert.Equal(new[] { "FIN", "FRM", "FIRE" }, types.Select(r => r.Split('|')[0]));

			// Row index 2 is the third code listed, FIRE.
			b.Post("OnSearchSelect|view_btnSelect", null, "view$gdSearch$sel=2");
			Assert.Contains("value=\"FIRE\"", b.Html);
			Assert.Equal(new[] { "4", "7" }, Keys(b.Post("PerformSearch|view_btnSearch")));

			// Closing the popup without picking keeps the code chosen earlier.
			b.Post("ShowInspectionAppTypePopup|view_ebInspType").Post("OnSearchClose|view_btnClose");
			Assert.Contains("value=\"FIRE\"", b.Html);
			Assert.DoesNotContain("Assets", b.Text);
		}

		[Fact]
		public void ApplicationsPopupPutsThePickedNumberIntoTheBoxThatOpenedIt()
		{
			Browser b = OpenSearch().Post("UseApplicationsPopup|view_ebApNumber");
			// Rows hold five cells each: number, type, status, street and city.
			Assert.Equal(new[] { "A-1001|RES|OPEN|12 Elm Street|Springfield", "A-1002|COM|ISSUED|40 Harbour Road|Springfield", "A-1003|RES|INSP|12 Elm Street|Springfield", "A-1004|COM|OPEN|40 Harbour Road|Springfield" }, b.Rows("gdSearch"));
			// The status filter ISS keeps only the application whose status is ISSUED.
			Assert.Equal(new[] { "A-1002|COM|ISSUED|40 Harbour Road|Springfield" }, b.Post("PerformSearch|view_btnSearch", new Dictionary<string, string> { { "view$ebStatus", "ISS" } }).Rows("gdSearch"));

			// Row 0 refers to the filtered list, so this picks A-1002.
			b.Post("OnSearchSelect|view_btnSelect", null, "view$gdSearch$sel=0");
			Assert.Contains("value=\"A-1002\"", b.Html);
			Assert.Equal(new[] { "4", "7" }, Keys(b.Post("PerformSearch|view_btnSearch")));

			b.Post("UseApplicationsPopup|view_ebApNumber").Post("OnSearchClose|view_btnClose");
			Assert.Contains("value=\"A-1002\"", b.Html);
		}

		[Fact]
		public void DeleteAsksForConfirmationThenDeletesAndRefreshesTheList()
		{
			Browser b = OpenSearch().Post("PerformSearch|view_btnSearch", Criteria());
			// The key is looked up by row position because the grid's order comes from the data,
			// not from the key.
			int row = Keys(b).IndexOf("3");

			b.Post("OnDeleteInspection|view_btnDelete", null, "view$gUseInspections$sel=" + row);
			Assert.Contains("UseInspectionDeleteConfirm.aspx", b.Url);
			Assert.Contains("Delete Inspection # 3?", b.Text);

			// Confirming deletes the row, reports it, and reloads the list without it.
			b.Post("OnDeleteConfirmOK|tbUseDeleteConfirm");
			Assert.Contains("Inspection 3 deleted.", b.Text);
			Assert.DoesNotContain("3", Keys(b));
			Assert.Equal(0L, m_Web.Database.Scalar("SELECT COUNT(*) FROM USEINSP WHERE APUSEINSPKEY = 3"));
		}

		[Fact]
		public void DeleteIsRefusedWithoutOneRowOrWhileCodeViolationsReferToTheInspection()
		{
			Browser b = OpenSearch().Post("PerformSearch|view_btnSearch", Criteria());
			// No tick and two ticks are both refused with the same message.
			Assert.Contains("Select exactly one row", b.Post("OnDeleteInspection|view_btnDelete").Text);
			Assert.Contains("Select exactly one row", b.Post("OnDeleteInspection|view_btnDelete", null, "view$gUseInspections$sel=0", "view$gUseInspections$sel=1").Text);

			// This position is reused after the cancel, because cancelling leaves the list as it
			// was.
			int row = Keys(b).IndexOf("4");
			b.Post("OnDeleteInspection|view_btnDelete", null, "view$gUseInspections$sel=" + row).Post("OnDeleteConfirmCancel|tbUseDeleteCancel");
			Assert.Contains("4", Keys(b));

			b.Post("OnDeleteInspection|view_btnDelete", null, "view$gUseInspections$sel=" + row).Post("OnDeleteConfirmOK|tbUseDeleteConfirm");
			// Inspection 4 has a code violation in the sample data, so the confirmed delete is
			// refused and the row stays.
			Assert.Contains("cannot be deleted while records such as code violations", b.Text);
			Assert.Contains("4", Keys(b));
			Assert.Equal(1L, m_Web.Database.Scalar("SELECT COUNT(*) FROM USEINSP WHERE APUSEINSPKEY = 4"));
		}
	}
}
