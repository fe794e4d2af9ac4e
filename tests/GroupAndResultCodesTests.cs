/*
 * Tests the group result applet and the result codes popup it opens. The applet is started from
 * the shell with a comma-separated list of inspection keys. Saves are checked by reading RESULT
 * for each key. A refusal for one inspection leaves the others saved, and the compliance and
 * re-inspection dialogs finish the save for the group. Database edits made during a test stay
 * within that test's own host.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Welririx.CDR.Use.Tests
{
	/// <summary>
	/// One result for a group of inspections, and the result codes popup.
	/// </summary>
	public class GroupAndResultCodesTests : IDisposable
	{
		private readonly WebHost m_Web = new WebHost(WebHost.Sample);

		public void Dispose()
		{
			m_Web.Dispose();
		}

		private static Browser Group(WebHost web, string keys)
		{
			// The keys go through ParseArgs, so "2,3" arrives as the ints 2 and 3.
			return web.NewBrowser().Get("/Applet.aspx?applet=Welririx.CDR.Use.UseInspectionRecordResultGroupApplet&args=" + keys);
		}

		private static List<string> Codes(Browser b)
		{
			// Matches each row whose first cell holds a self-closing input and returns the text of
			// its second cell, which is the code.
			return Regex.Matches(b.Html, "<tr><td><input[^>]*/></td><td>([^<]*)</td>").Cast<Match>().Select(m => m.Groups[1].Value).ToList();
		}

		private string Results(string keys)
		{
			// Joins the results in key order, and a blank result reads as a space. So " ,CMPL"
			// means inspection 2 kept its blank result and inspection 3 got CMPL.
			return m_Web.Database.Row("SELECT group_concat(RESULT, ',') FROM (SELECT RESULT FROM USEINSP WHERE APUSEINSPKEY IN (" + keys + ") ORDER BY APUSEINSPKEY)");
		}

		[Fact]
		public void GroupGetsTheResultWhereTheTypeAndRightsAllowIt()
		{
			Assert.Contains("Inspection 99 could not be loaded.", Group(m_Web, "2,99").Text);

			Browser b = Group(m_Web, "2,3");
			Assert.Contains("none of these inspections has a code violation without a status", b.Text);
			// A non-inspector refuses the whole save. The next post, with an inspector, stores
			// CMPL on inspection 3 and names inspection 2 as refused.
			Assert.Contains("The employee is not an inspector.", b.Post("OnInspectionSave|nbSave", new Dictionary<string, string> { { "ebInspResult", "CMPL" }, { "ebInspBy", "TCLERK" } }).Text);
			b.Post("OnInspectionSave|nbSave", new Dictionary<string, string> { { "ebInspResult", "CMPL" }, { "ebInspBy", "JSMITH" } });
			Assert.Contains("Result CMPL is not allowed for inspection(s)  2 ", b.Text);
			Assert.Equal(" ,CMPL", Results("2, 3"));

			using (WebHost web = new WebHost(WebHost.Sample, "MBROWN"))
			{
				// Under a second user, PASS is saved for inspection 3 but refused for 4 for lack
				// of the right. For a group holding 4 and 7, Save is disabled.
				b = Group(web, "3,4").Post("OnInspectionSave|nbSave", new Dictionary<string, string> { { "ebInspResult", "PASS" } });
				Assert.Contains("You have no right to record results for inspection(s) 4.", b.Text);
				Assert.Equal("PASS, ", web.Database.Row("SELECT group_concat(RESULT, ',') FROM (SELECT RESULT FROM USEINSP WHERE APUSEINSPKEY IN (3, 4) ORDER BY APUSEINSPKEY)"));
				Assert.Matches("<button[^>]*id=\"nbSave\"[^>]*disabled", Group(web, "4,7").Html);
			}
		}

		[Fact]
		public void GroupResultsThatNeedDialogsOpenThemAndSaveEachInspection()
		{
			Browser b = Group(m_Web, "4,7");
			// The group shows its violations read-only, with no type popup or row delete offered.
			Assert.Equal(new[] { "3|SMOKE|No smoke detector|||Store room|No detector fitted" }, b.Rows("gInspCodeViols").Select(r => string.Join("|", r.Split('|').Select(c => c.Trim()))));
			Assert.DoesNotContain("UseCVTypePopup", b.Html);
			Assert.DoesNotContain("__DeleteGridRows", b.Html);
			// FAIL first opens the compliance dialog. Its Okay saves FAIL on both inspections and
			// sets CORR on each of their violations.
			b.Post("OnInspectionSave|nbSave", new Dictionary<string, string> { { "ebInspResult", "FAIL" } });
			Assert.Contains("UseComplianceInfo.aspx", b.Url);
			b.Post("OnComplyOkay|btnOk", new Dictionary<string, string> { { "EBViolationStatus", "CORR" }, { "EBStatusDateTime", "2026-12-14" } });
			Assert.Equal("FAIL,FAIL", Results("4, 7"));
			Assert.Equal("CORR,CORR", m_Web.Database.Row("SELECT group_concat(STATUS, ',') FROM USEINSPCV WHERE APUSEINSPKEY IN (4, 7)"));

			// The fire type's schedule condition refuses: inspection 7 gets no re-inspection.
			m_Web.Database.Run("INSERT INTO FORMULAHANDLER (HANDLERDISPLAYNAME, CLASSNAME) VALUES ('Never', '" + typeof(RefusingFormula).FullName + "');\n" +
				"UPDATE USEINSPTYPE SET SCHEDCONDFORMULA = (SELECT MAX(HANDLERKEY) FROM FORMULAHANDLER) WHERE INSPTYPE = 'FIRE';\n");
			// REINS goes through the re-inspection dialog. After the non-inspector is refused,
			// both inspections get REINS, and the schedule search finds a single new row, for
			// application key 2.
			b = Group(m_Web, "3,7").Post("OnInspectionSave|nbSave", new Dictionary<string, string> { { "ebInspResult", "REINS" } });
			Assert.Contains("UseReInspection.aspx", b.Url);
			b.Post("OnReInspectionOkay|btnOk", new Dictionary<string, string> { { "ebReScheduledDateTime", "2027-03-01 09:00" }, { "ebReAssignedTo", "TCLERK" } });
			Assert.Contains("The employee is not an inspector.", b.Text);
			b.Post("OnReInspectionOkay|btnOk", new Dictionary<string, string> { { "ebReAssignedTo", "MBROWN" } });
			Assert.Equal("REINS,REINS", Results("3, 7"));
			Assert.Equal("2", m_Web.Database.Row("SELECT group_concat(APUSEKEY) FROM USEINSP WHERE SCHEDDTTM = '2027-03-01 09:00:00' AND ASSIGNEDTO = 'MBROWN'"));

			// A partial PART with a same-trip number saves both values onto inspection 6 and
			// creates one re-inspection at the dialog's time.
			b = Group(m_Web, "6").Post("OnInspectionSave|nbSave", new Dictionary<string, string> { { "ebInspResult", "PART" }, { "cbPartial", "on" }, { "ebSameTripInspNo", "2" } });
			b.Post("OnReInspectionOkay|btnOk", new Dictionary<string, string> { { "ebReScheduledDateTime", "2027-03-02 09:00" } });
			Assert.Equal("PART|Y|2", m_Web.Database.Row("SELECT RESULT, ISPARTIAL, SAMETRIPNO FROM USEINSP WHERE APUSEINSPKEY = 6"));
			Assert.Equal(1L, m_Web.Database.Scalar("SELECT COUNT(*) FROM USEINSP WHERE SCHEDDTTM = '2027-03-02 09:00:00'"));
		}

		[Fact]
		public void ResultCodesPopupListsTheGroupsCodesAndPicksOne()
		{
			// COMP is expired before the popup opens, so the effective-only filter hides it.
			m_Web.Database.Run("UPDATE USEINSPRESULT SET EXPDT = '2025-01-01 00:00:00' WHERE CODE = 'COMP';\n");
			Browser b = Group(m_Web, "2,6").Post("OnResultCodePopup|ebInspResult");
			Assert.Equal(new[] { "PASS", "FAIL", "RESCH", "PART" }, Codes(b));
			Assert.Contains("COMP", Codes(b.Post("OnInspectionResultSearch|btnSearch", new Dictionary<string, string> { { "ckEffectiveOnly", null } })));
			Assert.Equal(new[] { "COMP" }, Codes(b.Post("OnInspectionResultSearch|btnSearch", new Dictionary<string, string> { { "ebResultCode", "C" } })));
			b.Post("OnClearSearchCriteria|btnClear");
			Assert.Equal("", b.Value("ebResultCode"));
			// The row to tick is found by FAIL's position in a fresh search, so the test does not
			// depend on the list's order.
			b.Post("OnInspectionResultSelect|btnSelect", null, "gInspResult$sel=" + Codes(b.Post("OnInspectionResultSearch|btnSearch")).IndexOf("FAIL"));
			Assert.Equal("FAIL", b.Value("ebInspResult"));

			b = Group(m_Web, "2,3").Post("OnResultCodePopup|ebInspResult");
			// For inspections 2 and 3, eight codes are listed in alphabetical order, and unticking
			// effective-only adds GONE.
			Assert.Equal(new[] { "CMPL", "CPART", "FAIL", "PART", "PASS", "REINS", "REQ", "RESCH" }, Codes(b));
			Assert.Contains("GONE", Codes(b.Post("OnInspectionResultSearch|btnSearch", new Dictionary<string, string> { { "ckEffectiveOnly", null } })));
			m_Web.Database.Run("UPDATE USEINSP SET RESULT = 'REQ' WHERE APUSEINSPKEY = 5;\n");
			// Giving inspection 5 the REQ result puts REQ in use. Deleting GONE and REQ together
			// is refused and both stay listed, so GONE is then deleted on its own.
			b.Post("__DeleteGridRows|gInspResult", null, "gInspResult$sel=" + Codes(b).IndexOf("GONE"), "gInspResult$sel=" + Codes(b).IndexOf("REQ"));
			Assert.Contains("The result code cannot be deleted because it is currently in use.", b.Text);
			Assert.Contains("REQ", Codes(b));
			Assert.Contains("GONE", Codes(b));
			b.Post("__DeleteGridRows|gInspResult", null, "gInspResult$sel=" + Codes(b).IndexOf("GONE"));
			Assert.DoesNotContain("GONE", Codes(b));
		}

		[Fact]
		public void FormulaButtonsPutThePickedFormulaOnTheEditedCode()
		{
			Browser b = Group(m_Web, "2,3").Post("OnResultCodePopup|ebInspResult");
			// The REQ row refuses a re-inspection condition formula. The PASS row takes the second
			// formula from the search, which shows up by its display name.
			b.Post("__EditRow|gInspResult|" + Codes(b).IndexOf("REQ")).Post("OnAddConditionFormula|btnCondition");
			Assert.Contains("Cannot add a ReInspection Condition Formula", b.Text);
			b.Post("__CancelRow|gInspResult").Post("__EditRow|gInspResult|" + Codes(b).IndexOf("PASS"));
			b.Post("OnAddConditionFormula|btnCondition").Post("OnSearchSelect|view_btnSelect", null, "view$gdSearch$sel=1");
			Assert.Equal("Within thirty days", b.Value("gInspResult!AddReInspectionFormula.HandlerDisplayName"));
			// Closing the schedule search without a pick leaves the name empty and raises no
			// error. Picking the first row and saving stores both formula values on PASS.
			b.Post("OnAddScheduleFormula|btnSchedule").Post("OnSearchClose|view_btnClose");
			Assert.Equal("", b.Value("gInspResult!InspScheduleDateFormula.HandlerDisplayName"));
			Assert.DoesNotContain("Error", b.Text);
			b.Post("OnAddScheduleFormula|btnSchedule").Post("OnSearchSelect|view_btnSelect", null, "view$gdSearch$sel=0");
			b.Post("__SaveRow|gInspResult");
			Assert.Equal("3|2", m_Web.Database.Row("SELECT REINSPFORMULA, SCHEDDTFORMULA FROM USEINSPRESULT WHERE CODE = 'PASS'"));
		}
	}
}
