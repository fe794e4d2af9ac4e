/*
 * Exercises the create-inspection applet as the shell starts it, with an optional args value that
 * the shell splits and types. Most tests post a whole form built by Form, then post only the
 * fields they change, so the page keeps earlier values between posts. The sample holds inspections
 * up to key 7. A maximum key of 7 therefore shows that a refusal saved nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Welririx.CDR.Use.Tests
{
	/// <summary>
	/// Create a use inspection, with a re-inspection, and its popups.
	/// </summary>
	public class CreateUseInspectionTests : IDisposable
	{
		private readonly WebHost m_Web = new WebHost(WebHost.Sample);

		public void Dispose()
		{
			m_Web.Dispose();
		}

		private Browser OpenCreate(WebHost web = null, string args = null)
		{
			// Opens the shell in a new browser. Args go through ParseArgs, so "A-1003" arrives as
			// a string, while a plain number would arrive as an int.
			return (web ?? m_Web).NewBrowser().Get("/Applet.aspx?applet=Welririx.CDR.Use.CreateUseInspectionApplet" + (args == null ? "" : "&args=" + args));
		}

		/// <summary>
		/// The defaults make a form that saves, and each parameter swaps in the one value a test
		/// probes. A null value stands for an unticked box, as in the searches that clear
		/// ckEffectiveOnly.
		/// </summary>
		private static Dictionary<string, string> Form(string apNumber = "A-1001", string type = "FIN", string assignee = "JSMITH", string result = "", string hours = "", bool partial = false)
		{
			return new Dictionary<string, string>
			{
				{ "ebApplicationNumber", apNumber }, { "ebInspectionType", type }, { "ebAssignedTo", assignee },
				{ "ebCallDateTime", "2026-12-14" }, { "ebScheduledDateTime", "2026-12-21 10:00" }, { "ebTimePreference", "AM" },
				{ "hcComments", "Dog in yard" }, { "ebInspHrs", hours }, { "ebInspectionResult", result }, { "cbPartial", partial ? "on" : null }
			};
		}

		private object Scalar(string sql)
		{
			return m_Web.Database.Scalar(sql);
		}

		private string Row(string sql)
		{
			return m_Web.Database.Row(sql);
		}

		[Fact]
		public void CreatesTheInspectionAndShowsItsNumberWithALinkToTheViewer()
		{
			// The first part of the post names the applet method and the second names the control
			// that posts it.
			Browser b = OpenCreate().Post("SaveUseInspection|btnSave", Form());
			Assert.Contains("UseApplicationStatus.aspx", b.Url);
			Assert.Contains("Successfully created Inspection #8", b.Text);
			// The new inspection gets key 8 and is marked scheduled and assigned. Its blank result
			// reads back as a single space.
			Assert.Equal("2026-12-21 10:00|JSMITH|AM|Dog in yard|Y|Y| ", Row("SELECT SCHEDDTTM, ASSIGNEDTO, TIMEPREF, COMMENTS, ISSCHEDULED, ISASSIGNED, RESULT FROM USEINSP WHERE APUSEINSPKEY = 8"));
			Assert.Equal("OPEN", Scalar("SELECT USEAPPLSTATUS FROM USEAPPL WHERE APNO = 'A-1001'"));

			b.Post("OnOpenLink|btnLink");
			Assert.Contains("UseInspectionViewer.aspx", b.Url);
			Assert.Contains("Final inspection", b.Text);
		}

		[Fact]
		public void SaveRefusesWhatItsChecksFind()
		{
			Assert.Contains("A value is required.", OpenCreate().Post("SaveUseInspection|btnSave", Form(apNumber: "")).Text);
			// A non-inspector assignee is refused, yet the refused page already shows the
			// description of the chosen type.
			Browser refused = OpenCreate().Post("SaveUseInspection|btnSave", Form(assignee: "TCLERK"));
			Assert.Contains("The assigned employee is not an inspector.", refused.Text);
			Assert.Equal("Final inspection", refused.Value("ebInspectionDescription"));
			// Only the changed fields are posted and the rest come from the refused page, so the
			// save uses A-1003 with FIN and gets key 8.
			refused.Post("SaveUseInspection|btnSave", new Dictionary<string, string> { { "ebApplicationNumber", "A-1003" }, { "ebAssignedTo", "JSMITH" } });
			Assert.Equal("A-1003|FIN", Row("SELECT a.APNO, t.INSPTYPE FROM USEINSP i JOIN USEAPPL a ON a.APUSEKEY = i.APUSEKEY JOIN USEINSPTYPE t ON t.INSPTYPEKEY = i.INSPTYPEKEY WHERE i.APUSEINSPKEY = 8"));
			m_Web.Database.Run("DELETE FROM USEINSP WHERE APUSEINSPKEY = 8;\n");
			Assert.Contains("The result code is not allowed for this inspection type.", OpenCreate().Post("SaveUseInspection|btnSave", Form(result: "REINS")).Text);
			refused = OpenCreate().Post("SaveUseInspection|btnSave", Form(apNumber: "A-1004"));
			Assert.Contains("The inspection type is not valid for the application's type.", refused.Text);
			Assert.Contains("No access is defined for this inspection type", OpenCreate().Post("SaveUseInspection|btnSave", Form(apNumber: "A-1002", type: "FIRE")).Text);
			// None of the refusals above saved anything: after key 8 was deleted, the highest key
			// is 7 again.
			Assert.Equal(7L, Scalar("SELECT MAX(APUSEINSPKEY) FROM USEINSP"));
			// After a message the corrected page saves.
			refused.Post("SaveUseInspection|btnSave", new Dictionary<string, string> { { "ebInspectionType", "FIRE" }, { "ebInspectionDescription", "" } });
			// The corrected page saves under key 9, not 8, so a deleted key is not handed out
			// again.
			Assert.Equal("A-1004|FIRE", Row("SELECT a.APNO, t.INSPTYPE FROM USEINSP i JOIN USEAPPL a ON a.APUSEKEY = i.APUSEKEY JOIN USEINSPTYPE t ON t.INSPTYPEKEY = i.INSPTYPEKEY WHERE i.APUSEINSPKEY = 9"));
			m_Web.Database.Run("DELETE FROM USEINSP WHERE APUSEINSPKEY = 9;\n");

			// A type that is only a prefix opens the type search instead of saving. F lists FIN
			// and FRM.
			Browser b = OpenCreate().Post("SaveUseInspection|btnSave", Form(type: "F"));
			Assert.Equal(new[] { "Final inspection|FIN|2020-01-01||Intake", "Framing inspection|FRM|||Review" }, b.Rows("gdSearch"));
			b.Post("OnSearchSelect|view_btnSelect", null, "view$gdSearch$sel=0");
			Assert.Equal("FIN", b.Value("ebInspectionType"));
			// A picked type is checked like a typed one, so REINS is still refused for FIN.
			Assert.Contains("The result code is not allowed for this inspection type.", b.Post("SaveUseInspection|btnSave", new Dictionary<string, string> { { "ebInspectionResult", "REINS" } }).Text);
			Assert.Equal(7L, Scalar("SELECT MAX(APUSEINSPKEY) FROM USEINSP"));
			// A type typed over a picked one is the type saved.
			b = OpenCreate().Post("SaveUseInspection|btnSave", Form(type: "F")).Post("OnSearchSelect|view_btnSelect", null, "view$gdSearch$sel=1");
			b.Post("SaveUseInspection|btnSave", new Dictionary<string, string> { { "ebInspectionType", "FIN" }, { "ebInspectionDescription", "" } });
			Assert.Equal("FIN", Scalar("SELECT t.INSPTYPE FROM USEINSP i JOIN USEINSPTYPE t ON t.INSPTYPEKEY = i.INSPTYPEKEY WHERE i.APUSEINSPKEY = 10"));
			m_Web.Database.Run("DELETE FROM USEINSP WHERE APUSEINSPKEY = 10;\n");

			// Negative hours keep the user on the create page with nothing saved. Posting 2 then
			// saves exactly one row, as the count over keys above 7 shows.
			b = OpenCreate().Post("SaveUseInspection|btnSave", Form(hours: "-2"));
			Assert.Contains("Hours cannot be negative.", b.Text);
			Assert.Contains("CreateUseInspection.aspx", b.Url);
			Assert.Equal(7L, Scalar("SELECT MAX(APUSEINSPKEY) FROM USEINSP"));
			b.Post("SaveUseInspection|btnSave", new Dictionary<string, string> { { "ebInspHrs", "2" } });
			Assert.Equal("1|2", Row("SELECT COUNT(*), MAX(HOURS) FROM USEINSP WHERE APUSEINSPKEY > 7"));
		}

		[Fact]
		public void UserWithoutTheCreateRightIsRefused()
		{
			using (WebHost web = new WebHost(WebHost.Sample, "MBROWN"))
			{
				// A user lacking the create right for the fire type is refused before any row is
				// written.
				Assert.Contains("You have no right to create this inspection type", OpenCreate(web).Post("SaveUseInspection|btnSave", Form(apNumber: "A-1004", type: "FIRE", assignee: "")).Text);
				Assert.Equal(7L, web.Database.Scalar("SELECT MAX(APUSEINSPKEY) FROM USEINSP"));
			}
		}

		[Fact]
		public void ResultThatNeedsAReInspectionOpensTheDialogThenSavesBoth()
		{
			// A result that needs a re-inspection moves to the re-inspection dialog before saving.
			// The dialog's own assignee check refuses a non-inspector. The corrected post saves
			// the inspection as key 8 and the re-inspection as key 9.
			Browser b = OpenCreate().Post("SaveUseInspection|btnSave", Form(result: "RESCH"));
			Assert.Contains("UseReInspection.aspx", b.Url);
			b.Post("OnReInspectionOkay|btnOk", new Dictionary<string, string> { { "ebReScheduledDateTime", "2027-01-05 09:00" }, { "ebReAssignedTo", "TCLERK" } });
			Assert.Contains("The assigned employee is not an inspector.", b.Text);
			b.Post("OnReInspectionOkay|btnOk", new Dictionary<string, string> { { "ebReAssignedTo", "MBROWN" } });
			Assert.Contains("Successfully created Inspection #8", b.Text);
			Assert.Equal("RESCH|JSMITH", Row("SELECT RESULT, RESULTBY FROM USEINSP WHERE APUSEINSPKEY = 8"));
			// The re-inspection takes the dialog's schedule and assignee, with a blank result, and
			// the application's status becomes INSP.
			Assert.Equal("2027-01-05 09:00|MBROWN|Y|Y| ", Row("SELECT SCHEDDTTM, ASSIGNEDTO, ISSCHEDULED, ISASSIGNED, RESULT FROM USEINSP WHERE APUSEINSPKEY = 9"));
			Assert.Equal("INSP", Scalar("SELECT USEAPPLSTATUS FROM USEAPPL WHERE APNO = 'A-1001'"));

			// A resumed save that fails leaves the next Save checked again.
			b = OpenCreate().Post("SaveUseInspection|btnSave", Form(apNumber: "A-1004", result: "RESCH"));
			// The dialog's save fails on the type check for A-1004 and returns to the create page.
			// The next Save refuses a non-inspector, and the maximum key stays 9.
			b.Post("OnReInspectionOkay|btnOk", new Dictionary<string, string> { { "ebReScheduledDateTime", "2027-01-06 09:00" } });
			Assert.Contains("CreateUseInspection.aspx", b.Url);
			b.Post("SaveUseInspection|btnSave", new Dictionary<string, string> { { "ebInspectionType", "FIRE" }, { "ebInspectionDescription", "" }, { "ebAssignedTo", "TCLERK" } });
			Assert.Contains("The assigned employee is not an inspector.", b.Text);
			Assert.Equal(9L, Scalar("SELECT MAX(APUSEINSPKEY) FROM USEINSP"));

			// PART asks for a re-inspection only when the partial box is ticked. Unticked, it
			// saves directly as key 10.
			Assert.Contains("UseReInspection.aspx", OpenCreate().Post("SaveUseInspection|btnSave", Form(result: "PART", partial: true)).Url);
			Assert.Contains("Successfully created Inspection #10", OpenCreate().Post("SaveUseInspection|btnSave", Form(result: "PART")).Text);
		}

		[Fact]
		public void LaunchedWithAnApplicationNumberTheNumberIsLocked()
		{
			Browser b = OpenCreate(args: "A-1003");
			Assert.Contains("value=\"A-1003\"", b.Html);
			// The number box is filled from the argument and disabled. The pattern accepts
			// disabled before or after the name attribute.
			Assert.Matches("<input[^>]*disabled=\"disabled\"[^>]*name=\"ebApplicationNumber\"|<input[^>]*name=\"ebApplicationNumber\"[^>]*disabled", b.Html);
		}

		[Fact]
		public void InspectionTypePopupKeepsToTheApplicationTypeDatesAndFilters()
		{
			// The type popup lists FIN and FRM. Unticking effective-only adds OLD and NEW too.
			Browser b = OpenCreate().Post("UseInspectionTypePopup|ebInspectionType", Form(type: ""));
			Assert.Equal(new[] { "FIN", "FRM" }, b.Rows("gdSearch").Select(r => r.Split('|')[1]));
			b.Post("PerformSearch|view_btnSearch", new Dictionary<string, string> { { "view$ckEffectiveOnly", null } });
			Assert.Equal(new[] { "FIN", "FRM", "OLD", "NEW" }, b.Rows("gdSearch").Select(r => r.Split('|')[1]));

			// Started from the shell, the args true,2,3 arrive as the bool true and the ints 2 and
			// 3, and only FRM is listed. The args true,1,false,true list nothing but still show
			// the Application type label.
			Browser shell = m_Web.NewBrowser().Get("/Applet.aspx?applet=Welririx.CDR.Use.UseInspectionTypePopupApplet&args=true,2,3");
			Assert.Equal(new[] { "FRM" }, shell.Rows("gdSearch").Select(r => r.Split('|')[1]));
			shell = m_Web.NewBrowser().Get("/Applet.aspx?applet=Welririx.CDR.Use.UseInspectionTypePopupApplet&args=true,1,false,true");
			Assert.Empty(shell.Rows("gdSearch"));
			Assert.Contains("Application type", shell.Text);

			using (WebHost web = new WebHost(WebHost.Sample, "TCLERK"))
			{
				// Under another sample user, the F search lists no types.
				Assert.Empty(OpenCreate(web).Post("SaveUseInspection|btnSave", Form(type: "F")).Rows("gdSearch"));
			}
		}

		[Fact]
		public void InspectionPopupPutsThePickedKeyIntoTheSameTripBox()
		{
			// Searching keys 3 to 5 with street 40 leaves only inspection 4, and selecting it
			// writes 4 into the same-trip box.
			Browser b = OpenCreate().Post("OnUseInspectionPopup|ebSameTripInspNo", new Dictionary<string, string> { { "ebSameTripInspNo", "1" } });
			b.Post("PerformSearch|view_btnSearch", new Dictionary<string, string> { { "view$srInspNo$from", "3" }, { "view$srInspNo$to", "5" }, { "view$ebStreet", "40" } });
			Assert.Equal(new[] { "4" }, b.Rows("gdSearch").Select(r => r.Split('|')[0]));
			Assert.Equal("4", b.Post("OnSearchSelect|view_btnSelect", null, "view$gdSearch$sel=0").Value("ebSameTripInspNo"));
		}

		[Fact]
		public void ResultCodeLookupListsTheCodesTheTypeAllows()
		{
			// With the form's FIN type, the lookup lists five codes in the order shown.
			Browser b = OpenCreate().Post("OnResultCodePopup|ebInspectionResult", Form(result: ""));
			Assert.Equal(new[] { "PASS", "FAIL", "RESCH", "PART", "COMP" }, b.Rows("gdSearch").Select(r => r.Split('|')[0]));
			b.Post("OnSearchClose|view_btnClose").Post("UseInspectionTypePopup|ebInspectionType").Post("OnSearchSelect|view_btnSelect", null, "view$gdSearch$sel=0");

			// A typed prefix becomes the lookup's filter: P lists PASS and PART, and clearing the
			// filter lists all five codes again.
			b.Post("OnResultCodePopup|ebInspectionResult", new Dictionary<string, string> { { "ebInspectionResult", "P" } });
			Assert.Equal(new[] { "PASS", "PART" }, b.Rows("gdSearch").Select(r => r.Split('|')[0]));
			b.Post("PerformSearch|view_btnSearch", new Dictionary<string, string> { { "view$ebResultCode", "" } });
			Assert.Equal(new[] { "PASS", "FAIL", "RESCH", "PART", "COMP" }, b.Rows("gdSearch").Select(r => r.Split('|')[0]));
			Assert.Equal("FAIL", b.Post("OnSearchSelect|view_btnSelect", null, "view$gdSearch$sel=1").Value("ebInspectionResult"));
		}
	}
}
