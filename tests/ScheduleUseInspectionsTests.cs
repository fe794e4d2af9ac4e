/*
 * Exercises the schedule search applet: a search with two filter boxes, the tick-and-schedule
 * dialog, and the map and GIS controls that pass their own keys to the same dialog. Each test gets
 * a fresh host, so each test starts from the sample's keys 2, 3, 4, 6 and 7. Filters builds the
 * checkbox part of the search form, and the schedule dialog applies only the fields whose own box
 * is ticked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Welririx.CDR.Use.Tests
{
	/// <summary>
	/// The schedule search and scheduling the chosen inspections.
	/// </summary>
	public class ScheduleUseInspectionsTests : IDisposable
	{
		/// <summary>
		/// This applet runs in the plain applet shell rather than the to-do shell.
		/// </summary>
		private const string m_Moniker = "/Applet.aspx?applet=Welririx.CDR.Use.UseInspectionScheduleSearchApplet";
		private readonly WebHost m_Web = new WebHost(WebHost.Sample);

		public void Dispose()
		{
			m_Web.Dispose();
		}

		private static List<string> Keys(Browser b)
		{
			// Unlike the result tests, key cells are compared untrimmed.
			return b.Rows("gUseInspections").Select(r => r.Split('|')[0]).ToList();
		}

		private static Dictionary<string, string> Filters(bool unscheduled = false, bool unassigned = false)
		{
			// A null value makes Browser.Post drop the checkbox from the form, which is how an
			// unticked box is sent.
			return new Dictionary<string, string> { { "view$cbUnscheduledOnly", unscheduled ? "on" : null }, { "view$cbUnassignedOnly", unassigned ? "on" : null } };
		}

		[Fact]
		public void SearchListsInspectionsWithoutAResultNarrowedByTheFilters()
		{
			Browser b = m_Web.NewBrowser().Get(m_Moniker);
			Assert.Contains("view_MapDrawer1", b.Html);
			Assert.Equal(new[] { "2", "3", "4", "6", "7" }, Keys(b.Post("PerformSearch|view_button1", Filters())));
			Assert.Equal(new[] { "3", "7" }, Keys(b.Post("PerformSearch|view_button1", Filters(unscheduled: true))));
			Assert.Equal(new[] { "7" }, Keys(b.Post("PerformSearch|view_button1", Filters(unassigned: true))));

			// Arguments in the query string narrow the list on opening, with no search posted.
			Assert.Equal(new[] { "2", "3" }, Keys(m_Web.NewBrowser().Get(m_Moniker + "&args=2,true")));

			// The property option swaps the map control for a parcel-area control, and the search
			// results stay the same.
			m_Web.Database.Run("UPDATE TEMPLATESETUP SET PROPERTYOPTION = 1;\n");
			b = m_Web.NewBrowser().Get(m_Moniker);
			Assert.Contains("Parcel area", b.Text);
			Assert.Equal(new[] { "2", "3", "4", "6", "7" }, Keys(b.Post("PerformSearch|view_button1", Filters())));
		}

		[Fact]
		public void RowsWithoutTheScheduleRightAreRemoved()
		{
			// A host logged in as another user loses inspections 4 and 7 from the same search.
			using (WebHost web = new WebHost(WebHost.Sample, "MBROWN"))
			{
				Assert.Equal(new[] { "2", "3", "6" }, Keys(web.NewBrowser().Get(m_Moniker).Post("PerformSearch|view_button1", Filters())));
			}
		}

		[Fact]
		public void ScheduleAppliesTheTickedFieldsToEveryChosenInspection()
		{
			Browser b = m_Web.NewBrowser().Get(m_Moniker).Post("PerformSearch|view_button1", Filters());
			Assert.Contains("Select a row in the list first.", b.Post("OnScheduleInspection|view_button2").Text);

			// Ticks the second and fifth rows, keys 3 and 7, to match the two rows checked below.
			b.Post("OnScheduleInspection|view_button2", null, "view$gUseInspections$sel=1", "view$gUseInspections$sel=4");
			Assert.Contains("UseInspectionSchedule.aspx", b.Url);
			Assert.Contains("Tick the fields to apply.", b.Post("OnScheduleOkay|btnOk").Text);
			Dictionary<string, string> fields = new Dictionary<string, string>
			{
				{ "ebScheduledDateTime", "2026-12-30 08:00" }, { "cbScheduleDate", "on" }, { "ebAssignedTo", "TCLERK" }, { "cbAssignedTo", "on" }, { "ebTimePreference", "PM" }
			};
			// Employees who are not inspectors are refused as assignees.
			Assert.Contains("The assigned employee is not an inspector.", b.Post("OnScheduleOkay|btnOk", fields).Text);
			// Padding around the assignee is trimmed before it is stored, as the row checks below
			// show.
			fields["ebAssignedTo"] = " MBROWN ";
			fields["ebScheduledDateTime"] = "tomorrow";
			Assert.Contains("A date is expected.", b.Post("OnScheduleOkay|btnOk", fields).Text);
			fields["ebScheduledDateTime"] = "2026-12-30 08:00";
			// The time preference has a value but its box is not ticked, so TIMEPREF stays empty.
			b.Post("OnScheduleOkay|btnOk", fields);
			Assert.Contains("Applet.aspx", b.Url);
			Assert.Equal(5, b.Rows("gUseInspections").Count);
			// After scheduling, the list comes back with no row still ticked.
			Assert.DoesNotContain("checked", b.Html.Substring(b.Html.IndexOf("gUseInspections")));
			Assert.Equal("2026-12-30 08:00|MBROWN||Y|Y", m_Web.Database.Row("SELECT SCHEDDTTM, ASSIGNEDTO, TIMEPREF, ISSCHEDULED, ISASSIGNED FROM USEINSP WHERE APUSEINSPKEY = 3"));
			Assert.Equal("2026-12-30 08:00|MBROWN||Y|Y", m_Web.Database.Row("SELECT SCHEDDTTM, ASSIGNEDTO, TIMEPREF, ISSCHEDULED, ISASSIGNED FROM USEINSP WHERE APUSEINSPKEY = 7"));

			// Cancel leaves the inspection's schedule and assignee unchanged.
			b.Post("OnScheduleInspection|view_button2", null, "view$gUseInspections$sel=0").Post("OnScheduleCancel|btnCancel");
			Assert.Equal("2026-12-10 09:00|JSMITH", m_Web.Database.Row("SELECT SCHEDDTTM, ASSIGNEDTO FROM USEINSP WHERE APUSEINSPKEY = 2"));
		}

		[Fact]
		public void MapDrawerAndGisHandTheirInspectionsToTheScheduleDialog()
		{
			Browser b = m_Web.NewBrowser().Get(m_Moniker);
			// The drawer posts its keys as a comma-separated list, spaces allowed.
			b.Post("__MapDrawer|view_MapDrawer1", new Dictionary<string, string> { { "view$MapDrawer1$keys", "3, 6" } });
			Assert.Contains("UseInspectionSchedule.aspx", b.Url);
			b.Post("OnScheduleOkay|btnOk", new Dictionary<string, string> { { "ebTimePreference", "Noon" }, { "cbTimePref", "on" } });
			// group_concat is SQLite's, joining both rows' values in one result.
			Assert.Equal("Noon|Noon", m_Web.Database.Row("SELECT group_concat(TIMEPREF, '|') FROM USEINSP WHERE APUSEINSPKEY IN (3, 6)"));

			b.Post("__MapDrawer|view_GisSelection", new Dictionary<string, string> { { "view$GisSelection$keys", "2" } });
			Assert.Contains("UseInspectionSchedule.aspx", b.Url);
		}
	}
}
