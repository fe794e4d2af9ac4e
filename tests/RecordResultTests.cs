/*
 * Drives the inspection to-do list and the result page through a real in-process browser, then
 * checks the database directly to see what each save wrote. Each test builds its own host and
 * database, so the steps inside one test depend on each other but tests do not. Record opens the
 * result page for a given list row, and most tests start from it and then post the page's commands
 * in sequence. Database edits made between posts, such as an added code violation or a swapped
 * formula handler, set up the case that the following save must handle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Welririx.CDR.Use.Tests
{
	/// <summary>
	/// The inspector's to-do list and recording a result.
	/// </summary>
	public class RecordResultTests : IDisposable
	{
		/// <summary>
		/// The list page loaded through the to-do shell with the inspection applet.
		/// </summary>
		private const string m_ToDo = "/ToDo.aspx?applet=Welririx.CDR.Use.UseInspectionCheckToDoListApplet";
		/// <summary>
		/// Posted name of the result box on the result page; every save in this file sets it.
		/// </summary>
		private const string m_Result = "tpgResults_v$ebInspectionResult";
		/// <summary>
		/// xUnit creates a new test class instance for each test, so every test gets its own copy
		/// of the sample data, and Dispose removes it.
		/// </summary>
		private readonly WebHost m_Web = new WebHost(WebHost.Sample);

		public void Dispose()
		{
			m_Web.Dispose();
		}

		/// <summary>
		/// Cells are trimmed because this grid pads them; compare the full-row check in the first
		/// test, which trims every cell.
		/// </summary>
		private static List<string> Keys(Browser b)
		{
			return b.Rows("gUseInspections").Select(r => r.Split('|')[0].Trim()).ToList();
		}

		/// <summary>Opens the result page on a row of the listed inspector's to-do list.</summary>
		private Browser Record(string inspector, int row, WebHost web = null)
		{
			// The row index is a zero-based position in the list shown after any reload, not an
			// inspection key.
			Browser b = (web ?? m_Web).NewBrowser().Get(m_ToDo);
			// A null inspector keeps the list of the user the host logs in as; a named one first
			// reloads the list for that inspector.
			if (inspector != null) b.Post("ReloadInspection|btnReload", new Dictionary<string, string> { { "ebInspector", inspector } });
			return b.Post("OnRecordResult|btnOnRecordResult|gUseInspections", null, "gUseInspections$sel=" + row);
		}

		/// <summary>
		/// Walks the list from the logged-in user's view: saving a result drops that inspection
		/// from the list, and the inspector box decides whose list is shown.
		/// </summary>
		[Fact]
		public void ToDoListShowsTheInspectorsOpenInspectionsAndReloadsAfterRecording()
		{
			Browser b = m_Web.NewBrowser().Get(m_ToDo);
			Assert.Equal(new[] { "2|12 Elm Street, Springfield|Rear yard|FIN|1|2026-12-10 09:00|A-1001|RES", "3|12 Elm Street, Springfield|Garage|FRM|1||A-1001|RES" },
				b.Rows("gUseInspections").Select(r => string.Join("|", r.Split('|').Select(c => c.Trim()))));
			// The same applet opened as a standalone page lists the same keys.
			Assert.Equal(new[] { "2", "3" }, Keys(m_Web.NewBrowser().Get("/UseInspectionCheckToDoList.aspx")));

			b.Post("OnRecordResult|btnOnRecordResult|gUseInspections", null, "gUseInspections$sel=0");
			Assert.Contains("UseInspectionRecordResult.aspx", b.Url);
			// Save and Close writes the result and goes back to the to-do page in one step.
			b.Post("OnClickRecordCodeViolationSaveAndClose|btnSaveClose", new Dictionary<string, string> { { m_Result, "PASS" } });
			Assert.Contains("ToDo.aspx", b.Url);
			Assert.Equal(new[] { "3" }, Keys(b));
			// RESULTBY holds the logged-in user, not a value typed on the page.
			Assert.Equal("PASS|JSMITH", m_Web.Database.Row("SELECT RESULT, RESULTBY FROM USEINSP WHERE APUSEINSPKEY = 2"));

			b.Post("ReloadInspection|btnReload", new Dictionary<string, string> { { "ebInspector", "MBROWN" } });
			// After reloading another inspector's list, the to-do refresh shows the logged-in
			// user's list again.
			Assert.Equal(new[] { "3" }, Keys(b.Post("__ToDoRefresh|btnRefresh")));
			b.Post("ReloadInspection|btnReload", new Dictionary<string, string> { { "ebInspector", "MBROWN" } });
			// An empty inspector box falls back to the logged-in user's list as well.
			Assert.Equal(new[] { "3" }, Keys(b.Post("ReloadInspection|btnReload", new Dictionary<string, string> { { "ebInspector", "" } })));

			// Picks the second row of the inspector popup, which fills the box without reloading;
			// the explicit reload below then lists that inspector's open inspection.
			b.Post("InspectorPopupSearch|ebInspector").Post("OnSearchSelect|view_btnSelect", null, "view$gdSearch$sel=1");
			Assert.Equal("MBROWN", b.Value("ebInspector"));
			Assert.Equal(new[] { "4" }, Keys(b.Post("ReloadInspection|btnReload")));

			// The zoom command names grid row 0, cell 0, and opens the viewer for that inspection.
			b.Post("__Zoom|gUseInspections|0:0");
			Assert.Contains("UseInspectionViewer.aspx", b.Url);
			Assert.Contains("Fire safety inspection", b.Text);
		}

		/// <summary>
		/// Bad results and bad inspectors are refused without touching the row, and the Next and
		/// Previous buttons move through the list the page was opened from.
		/// </summary>
		[Fact]
		public void RecordsAPlainResultRefusesBadEntriesAndStepsThroughTheList()
		{
			Browser b = Record(null, 0);
			// A code that is not accepted as a result is refused before the inspector is checked.
			Assert.Contains("Invalid Inspection Result", b.Post("OnRecordResultSave|btnAssignInspection", new Dictionary<string, string> { { m_Result, "REINS" } }).Text);
			// An employee who is not an inspector is refused as the inspected-by value.
			Assert.Contains("Invalid Inspector", b.Post("OnRecordResultSave|btnAssignInspection", new Dictionary<string, string> { { m_Result, "PASS" }, { "tpgResults_v$ebInspBy", "TCLERK" } }).Text);
			// A single space is how an inspection with no result is stored, so this shows both
			// refusals left the row untouched.
			Assert.Equal(" ", m_Web.Database.Scalar("SELECT RESULT FROM USEINSP WHERE APUSEINSPKEY = 2"));

			b.Post("OnRecordResultSave|btnAssignInspection", new Dictionary<string, string> { { m_Result, "PASS" }, { "tpgResults_v$ebInspBy", "JSMITH" } });
			Assert.Contains("The result was recorded.", b.Text);
			// INSPECTEDBY takes the typed inspector, unlike RESULTBY in the first test.
			Assert.Equal("PASS|JSMITH", m_Web.Database.Row("SELECT RESULT, INSPECTEDBY FROM USEINSP WHERE APUSEINSPKEY = 2"));

			Assert.Equal(2, b.Rows("gInspCodeViols").Count);
			// Next loads inspection 3 and its own code violation grid, which has no rows.
			Assert.Equal("3", b.Post("OnInfoNext|button2").Value("ebInspectionNo"));
			Assert.Empty(b.Rows("gInspCodeViols"));
			Assert.Contains("Invalid Inspection Result", b.Post("OnRecordResultSave|btnAssignInspection", new Dictionary<string, string> { { m_Result, "XYZ" } }).Text);
			Assert.Equal(" ", m_Web.Database.Scalar("SELECT RESULT FROM USEINSP WHERE APUSEINSPKEY = 3"));
			// Next at the end of the list shows a message instead of moving.
			Assert.Contains("This is the last record of the list.", b.Post("OnInfoNext|button2").Text);
			Assert.Equal("2", b.Post("OnInfoPrevious|button1").Value("ebInspectionNo"));
			// Going back reloads inspection 2's two code violations.
			Assert.Equal(2, b.Rows("gInspCodeViols").Count);

			b.Post("OnCancelClick|btnCancel");
			Assert.Contains("ToDo.aspx", b.Url);
		}

		/// <summary>
		/// Some result codes open a dialog first, and the save finishes only when that dialog is
		/// confirmed.
		/// </summary>
		[Fact]
		public void ResultActionsOpenTheirDialogsBeforeTheSave()
		{
			// A reschedule result goes to the re-inspection dialog instead of saving at once.
			Browser b = Record(null, 0).Post("OnRecordResultSave|btnAssignInspection", new Dictionary<string, string> { { m_Result, "RESCH" } });
			Assert.Contains("UseReInspection.aspx", b.Url);
			// The dialog starts with the inspection's current assignee.
			Assert.Equal("JSMITH", b.Value("ebReAssignedTo"));
			b.Post("OnReInspectionOkay|btnOk", new Dictionary<string, string> { { "ebReScheduledDateTime", "2027-02-01 10:00" }, { "ebReAssignedTo", "MBROWN" } });
			Assert.Contains("UseInspectionRecordResult.aspx", b.Url);
			// The original inspection keeps its own assignee; the assignee typed in the dialog
			// goes only to the new inspection.
			Assert.Equal("RESCH|JSMITH", m_Web.Database.Row("SELECT RESULT, ASSIGNEDTO FROM USEINSP WHERE APUSEINSPKEY = 2"));
			// Key 8 is the first key after the sample's highest, 7, so this is the re-inspection
			// just created, with no result yet.
			Assert.Equal("2027-02-01 10:00|MBROWN| ", m_Web.Database.Row("SELECT SCHEDDTTM, ASSIGNEDTO, RESULT FROM USEINSP WHERE APUSEINSPKEY = 8"));
			// A later compliance-only save in the same window schedules nothing.
			m_Web.Database.Run("INSERT INTO USEINSPCV (APUSEINSPKEY, CVTYPEKEY, STATUS) VALUES (3, 2, 'OPEN');\n");
			// The added open violation on inspection 3 is what makes this compliance result open
			// the compliance dialog.
			b.Post("OnInfoNext|button2").Post("OnRecordResultSave|btnAssignInspection", new Dictionary<string, string> { { m_Result, "CMPL" } });
			b.Post("OnComplyOkay|btnOk", new Dictionary<string, string> { { "EBViolationStatus", "CORR" } });
			Assert.Equal("CMPL", m_Web.Database.Scalar("SELECT RESULT FROM USEINSP WHERE APUSEINSPKEY = 3"));
			// The highest key is still 8, so the compliance save added no inspection.
			Assert.Equal(8L, m_Web.Database.Scalar("SELECT MAX(APUSEINSPKEY) FROM USEINSP"));

			// With the partial box ticked, the partial-compliance result opens the compliance page
			// that also schedules a re-inspection.
			Assert.Contains("UseComplianceInfoReInspection.aspx", Record("MBROWN", 0).Post("OnRecordResultSave|btnAssignInspection", new Dictionary<string, string> { { m_Result, "CPART" }, { "tpgResults_v$cbPartial", "on" } }).Url);

			b = Record("MBROWN", 0).Post("OnRecordResultSave|btnAssignInspection", new Dictionary<string, string> { { m_Result, "CMPL" } });
			Assert.Contains("UseComplianceInfo.aspx", b.Url);
			b.Post("OnComplyOkay|btnOk", new Dictionary<string, string> { { "EBViolationStatus", "CORR" }, { "EBStatusDateTime", "2026-12-14" } });
			// Confirming the dialog writes both the inspection result and the violation's new
			// status.
			Assert.Equal("CMPL|CORR", m_Web.Database.Row("SELECT i.RESULT, v.STATUS FROM USEINSP i JOIN USEINSPCV v ON v.APUSEINSPKEY = i.APUSEINSPKEY WHERE i.APUSEINSPKEY = 4"));

			// Resets inspection 4 and every violation so the next save starts again from an open
			// violation and no result.
			m_Web.Database.Run("UPDATE USEINSPCV SET STATUS = 'OPEN';\nUPDATE USEINSP SET RESULT = ' ' WHERE APUSEINSPKEY = 4;\n");
			// This result code saves at once with no dialog, yet it still sets the violation
			// status, as the join below shows.
			b = Record("MBROWN", 0).Post("OnRecordResultSave|btnAssignInspection", new Dictionary<string, string> { { m_Result, "COMP" } });
			Assert.Contains("The result was recorded.", b.Text);
			Assert.Equal("COMP|CORR", m_Web.Database.Row("SELECT i.RESULT, v.STATUS FROM USEINSP i JOIN USEINSPCV v ON v.APUSEINSPKEY = i.APUSEINSPKEY WHERE i.APUSEINSPKEY = 4"));
		}

		/// <summary>
		/// A schedule condition that answers no still lets the result be saved, but no new
		/// inspection is created.
		/// </summary>
		[Fact]
		public void ScheduleConditionFormulaThatRefusesLeavesTheReInspectionUnscheduled()
		{
			// Registers the refusing handler by its class name and makes it the condition of the
			// FIN type, which inspection 2 has; MAX picks the handler row just inserted.
			m_Web.Database.Run("INSERT INTO FORMULAHANDLER (HANDLERDISPLAYNAME, CLASSNAME) VALUES ('Never', '" + typeof(RefusingFormula).FullName + "');\n" +
				"UPDATE USEINSPTYPE SET SCHEDCONDFORMULA = (SELECT MAX(HANDLERKEY) FROM FORMULAHANDLER) WHERE INSPTYPE = 'FIN';\n");
			Browser b = Record(null, 0).Post("OnRecordResultSave|btnAssignInspection", new Dictionary<string, string> { { m_Result, "RESCH" } });
			b.Post("OnReInspectionOkay|btnOk", new Dictionary<string, string> { { "ebReScheduledDateTime", "2027-02-01 10:00" } });
			Assert.Contains("The re-inspection was not scheduled: its schedule condition is not met.", b.Text);
			Assert.Equal("RESCH", m_Web.Database.Scalar("SELECT RESULT FROM USEINSP WHERE APUSEINSPKEY = 2"));
			// The highest key stays at the sample's 7, so no re-inspection row was added.
			Assert.Equal(7L, m_Web.Database.Scalar("SELECT MAX(APUSEINSPKEY) FROM USEINSP"));
		}

		/// <summary>
		/// The regex accepts the disabled attribute on either side of the id, because attribute
		/// order in the markup is not fixed.
		/// </summary>
		private static void SaveDisabled(Browser b)
		{
			Assert.Matches("<button[^>]*id=\"btnAssignInspection\"[^>]*disabled|<button[^>]*disabled[^>]*id=\"btnAssignInspection\"", b.Html);
			Assert.Matches("<button[^>]*id=\"btnSaveClose\"[^>]*disabled|<button[^>]*disabled[^>]*id=\"btnSaveClose\"", b.Html);
		}

		/// <summary>
		/// Whether the save buttons are enabled depends on the user and the inspection shown.
		/// </summary>
		[Fact]
		public void SaveButtonsFollowTheRecordRight()
		{
			// For the default user, the 400 characters around the save button hold no disabled
			// attribute.
			Assert.DoesNotContain("disabled", Record(null, 0).Html.Substring(Record(null, 0).Html.IndexOf("btnAssignInspection") - 200, 400));
			using (WebHost web = new WebHost(WebHost.Sample, "MBROWN"))
			{
				// Adds a row that takes key 8, with type key 4, assigned to the host's user, so
				// that Next has a second inspection to show.
				web.Database.Run("INSERT INTO USEINSP (APUSEKEY, INSPTYPEKEY, TYPENO, RESULT, ASSIGNEDTO, LOC) VALUES (3, 4, 3, ' ', 'MBROWN', 'Roof');\n");
				Browser b = Record(null, 0, web);
				Assert.Equal("4", b.Value("ebInspectionNo"));
				SaveDisabled(b);
				// Also on the next inspection, of the same type.
				Assert.Equal("8", b.Post("OnInfoNext|button2").Value("ebInspectionNo"));
				SaveDisabled(b);
			}
		}
	}

	/// <summary>A schedule condition formula that never lets a re-inspection be scheduled.</summary>
	public class RefusingFormula : Welririx.Core.IFormulaHandler
	{
		/// <summary>
		/// Reports success with a result of false, so the caller gets a condition that was
		/// evaluated and not met rather than an error.
		/// </summary>
		public Welririx.Core.Result Evaluate(Welririx.Core.UserInfo user, object[] args, out object result)
		{
			result = false;
			return Welririx.Core.Result.Success;
		}
	}
}
