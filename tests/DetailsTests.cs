/*
 * Checks the detail grids on inspection 2's result page, the detail types popup and a detail's
 * log, each against its own sample host. Rows are compared with their first column dropped, and
 * rows are ticked through sel= fields derived from a grid's client ID. Rights are checked by
 * repeating a delete under a second user, whose host is disposed at the end of its using block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Welririx.CDR.Use.Tests
{
	/// <summary>
	/// Details on the result page, the inspection detail types popup, a detail's log.
	/// </summary>
	public class DetailsTests : IDisposable
	{
		private const string m_AppGrid = "tpgApplViewer8_v_gridApplicationDetails";
		private const string m_InspGrid = "tpgApplViewer9_v_gridInspectionDetails";
		private readonly WebHost m_Web = new WebHost(WebHost.Sample);

		public void Dispose()
		{
			m_Web.Dispose();
		}

		private static List<string> Details(Browser b, string grid)
		{
			// Drops the first column of each row and trims the other cells, giving "Name|Value"
			// strings.
			return b.Rows(grid).Select(r => string.Join("|", r.Split('|').Skip(1).Select(c => c.Trim()))).ToList();
		}

		private static string Tick(string grid, int row)
		{
			// Turns a client ID into a ticked row's field. For example,
			// tpgApplViewer8_v_gridApplicationDetails with row 0 gives
			// tpgApplViewer8_v$gridApplicationDetails$sel=0. Only the separator before grid
			// changes.
			return grid.Replace("_grid", "$grid") + "$sel=" + row;
		}

		[Fact]
		public void ApplicationDetailsAreAddedEditedAndDeletedWithinTheRights()
		{
			Browser b = m_Web.ResultPageOfInspection2();
			Assert.Equal(new[] { "Parking spaces|2", "Opening hours|8-18" }, Details(b, "gridApplicationDetails"));

			// Both rows are ticked, but only the allowed delete happens. Parking spaces goes, and
			// Opening hours stays with a refusal message.
			b.Post("__DeleteGridRows|" + m_AppGrid, null, Tick(m_AppGrid, 0), Tick(m_AppGrid, 1));
			Assert.Contains("User does not have access to delete Opening hours application details.", b.Text);
			Assert.Equal(new[] { "Opening hours|8-18" }, Details(b, "gridApplicationDetails"));

			b.Post("OnAddDetail|" + m_AppGrid);
			Assert.Equal(new[] { "Parking spaces", "Opening hours" }, b.Rows("gdSearch"));
			// Picking a type that is already in the grid adds nothing. Picking Parking spaces
			// afterwards adds it at the end with an empty value.
			b.Post("OnDetailTypeSelected|view_btnSelect", null, "view$gdSearch$sel=1");
			Assert.Equal(new[] { "Opening hours|8-18" }, Details(b, "gridApplicationDetails"));
			b.Post("OnAddDetail|" + m_AppGrid).Post("OnDetailTypeSelected|view_btnSelect", null, "view$gdSearch$sel=0");
			Assert.Equal(new[] { "Opening hours|8-18", "Parking spaces|" }, Details(b, "gridApplicationDetails"));

			// Edit opens the details dialog, and the row command loads the value into ebValue.
			// Save and Close writes the new value back, while CloseView discards the typed XX.
			b.Post("OnEditDetail|tpgApplViewer8_v_btnEditDetails").Post("OnEditValue|gDetails|3");
			Assert.Equal("8-18", b.Value("ebValue"));
			b.Post("OnSaveAndClose|btnSaveClose", new Dictionary<string, string> { { "ebValue", "9-17" } });
			Assert.Equal(new[] { "Opening hours|9-17", "Parking spaces|" }, Details(b, "gridApplicationDetails"));
			b.Post("OnEditDetail|tpgApplViewer8_v_btnEditDetails").Post("OnEditValue|gDetails|3");
			b.Post("CloseView|btnClose", new Dictionary<string, string> { { "ebValue", "XX" } });
			Assert.Equal(new[] { "Opening hours|9-17", "Parking spaces|" }, Details(b, "gridApplicationDetails"));

			b.Post("OnApplicationViewer|btnApplication");
			Assert.Contains("UseApplicationViewer.aspx", b.Url);
			Assert.Contains("Home daycare", b.Text);

			using (WebHost web = new WebHost(WebHost.Sample, "MBROWN"))
			{
				// The second user may not delete Parking spaces either, and the table keeps both
				// details.
				b = web.ResultPageOfInspection2().Post("__DeleteGridRows|" + m_AppGrid, null, Tick(m_AppGrid, 0));
				Assert.Contains("User does not have access to delete Parking spaces application details.", b.Text);
				Assert.Equal(2L, web.Database.Scalar("SELECT COUNT(*) FROM USEAPPLDTL"));
			}
		}

		[Fact]
		public void InspectionDetailsAreAddedFromTheRestrictedPopupAndDeleted()
		{
			Browser b = m_Web.ResultPageOfInspection2();
			Assert.Equal(new[] { "Smoke detectors|3 working" }, Details(b, "gridInspectionDetails"));
			b.Post("__DeleteGridRows|" + m_InspGrid, null, Tick(m_InspGrid, 0));
			Assert.Empty(b.Rows("gridInspectionDetails"));

			b.Post("OnAddInspectionDetail|" + m_InspGrid);
			Assert.Contains("UseInspectionDetailsPopup.aspx", b.Url);
			Assert.Equal(new[] { "Smoke detectors" }, b.Rows("InspectionDetailTypeGrid").Select(r => r.Split('|')[0]));
			// Select stays disabled until a row is picked. Posting Select with sel=-1 adds
			// nothing.
			Assert.Matches("<button[^>]*id=\"NavBarSelectButton\"[^>]*disabled", b.Html);
			b.Post("OnRowSelected|InspectionDetailTypeGrid", null, "InspectionDetailTypeGrid$sel=0");
			Assert.DoesNotMatch("<button[^>]*id=\"NavBarSelectButton\"[^>]*disabled", b.Html);
			b.Post("OnGridSelected|NavBarSelectButton", null, "InspectionDetailTypeGrid$sel=-1");
			Assert.Empty(b.Rows("gridInspectionDetails"));
			b.Post("OnAddInspectionDetail|" + m_InspGrid).Post("OnRowSelected|InspectionDetailTypeGrid", null, "InspectionDetailTypeGrid$sel=0");
			b.Post("OnGridSelected|NavBarSelectButton");
			// Picking the row and then selecting adds Smoke detectors with an empty value.
			Assert.Equal(new[] { "Smoke detectors|" }, Details(b, "gridInspectionDetails"));
		}

		[Fact]
		public void DetailTypesPopupListsTheTypesOfTheApplicationType()
		{
			// From the shell, the args 2,false arrive as an int and a bool. Passing true narrows
			// that list to Smoke detectors, and 4 lists only Sprinklers.
			Browser b = m_Web.NewBrowser().Get("/Applet.aspx?applet=Welririx.CDR.Use.UseInspectionDetailsPopupApplet&args=2,false");
			Assert.Equal(new[] { "Occupancy count", "Smoke detectors" }, b.Rows("InspectionDetailTypeGrid").Select(r => r.Split('|')[0]));
			b = m_Web.NewBrowser().Get("/Applet.aspx?applet=Welririx.CDR.Use.UseInspectionDetailsPopupApplet&args=2,true");
			Assert.Equal(new[] { "Smoke detectors" }, b.Rows("InspectionDetailTypeGrid").Select(r => r.Split('|')[0]));
			b = m_Web.NewBrowser().Get("/Applet.aspx?applet=Welririx.CDR.Use.UseInspectionDetailsPopupApplet&args=4,false");
			Assert.Equal(new[] { "Sprinklers" }, b.Rows("InspectionDetailTypeGrid").Select(r => r.Split('|')[0]));
		}

		[Fact]
		public void DetailLogShowsTheDetailWithItsEntries()
		{
			// Zooming on the inspection detail opens its log, showing the description and both
			// entries in the order shown.
			Browser b = m_Web.ResultPageOfInspection2().Post("__Zoom|" + m_InspGrid + "|0:0");
			Assert.Contains("UseInspectionDetailLog.aspx", b.Url);
			Assert.Equal("Smoke detectors", b.Value("ebDescription"));
			Assert.Equal(new[] { "2026-12-01 09:30|JSMITH|Counted 3 detectors", "2026-12-02 10:00|MBROWN|Battery replaced in the hall" }, b.Rows("gDetailsLog"));

			// An empty args value reaches the applet as one empty string from ParseArgs, and the
			// log opens with no entries. The value abc also stays a string, and the page shows the
			// format error text.
			b = m_Web.NewBrowser().Get("/Applet.aspx?applet=Welririx.CDR.Use.UseInspectionDetailLogApplet&args=");
			Assert.Contains("UseInspectionDetailLog.aspx", b.Url);
			Assert.Empty(b.Rows("gDetailsLog"));
			Assert.Contains("Error: Input string was not in a correct format.", m_Web.NewBrowser().Get("/Applet.aspx?applet=Welririx.CDR.Use.UseInspectionDetailLogApplet&args=abc").Text);
		}
	}
}
