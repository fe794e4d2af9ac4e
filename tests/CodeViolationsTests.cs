/*
 * Drives the code-violations tab of inspection 2's result page through a browser and reads back
 * what each post leaves in USEINSPCV. xUnit makes a new instance per test, so each test builds its
 * own sample host in the field initializer and disposes it afterwards. A post names the applet
 * method and the control joined by a bar. Rows are ticked through extra sel= fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Welririx.CDR.Use.Tests
{
	/// <summary>
	/// The code violations of an inspection on its result page.
	/// </summary>
	public class CodeViolationsTests : IDisposable
	{
		private const string m_Grid = "tpgCodeViolations_v_uccCodeViolations_view_gInspCodeViols";
		/// <summary>
		/// The same grid as m_Grid, but written with $ separators as its posted field name.
		/// Appending a row index ticks that row, so m_Tick + "1" ticks the second violation.
		/// </summary>
		private const string m_Tick = "tpgCodeViolations_v$uccCodeViolations_view$gInspCodeViols$sel=";
		private readonly WebHost m_Web = new WebHost(WebHost.Sample);

		public void Dispose()
		{
			m_Web.Dispose();
		}

		/// <summary>
		/// Returns one violation's columns joined by bars in the SELECT's order. For example,
		/// "2|OPEN||Kitchen|" is type key 2, status OPEN, no status date, location Kitchen and no
		/// comments.
		/// </summary>
		private string Violation(int key)
		{
			return m_Web.Database.Row("SELECT CVTYPEKEY, STATUS, STATUSDTTM, LOC, COMMENTS FROM USEINSPCV WHERE APUSEINSPCVKEY = " + key);
		}

		[Fact]
		public void ViolationsAreAddedChangedAndTheirStatusUpdated()
		{
			Browser b = m_Web.ResultPageOfInspection2();
			// Keeps columns 0, 1 and 3 of each row, trimmed, so the sample's two violations read
			// as key, type and status.
			Assert.Equal(new[] { "4|SMOKE|OPEN", "5|EXIT|CORR" }, b.Rows("gInspCodeViols").Select(r => string.Join("|", r.Split('|').Where((c, i) => i == 0 || i == 1 || i == 3).Select(c => c.Trim()))));

			b.Post("OnCodeViolationAdd|" + m_Grid);
			Assert.Equal(new[] { "EXIT", "SMOKE" }, b.Rows("gdSearch").Select(r => r.Split('|')[0]));
			// A status with no match is refused while the type row stays ticked. The next post
			// then saves violation 6 and returns to the result page.
			Assert.Contains("There is no code violation status", b.Post("OnCodeViolationSave|btnSave", new Dictionary<string, string> { { "ebViolatedStatus", "XX" } }, "gdSearch$sel=0").Text);
			b.Post("OnCodeViolationSave|btnSave", new Dictionary<string, string> { { "ebViolatedStatus", "OPEN" }, { "ebViolatedLocation", "Kitchen" } }, "gdSearch$sel=0");
			Assert.Contains("UseInspectionRecordResult.aspx", b.Url);
			Assert.Equal("2|OPEN||Kitchen|", Violation(6));
			Assert.Equal(3, b.Rows("gInspCodeViols").Count);

			// The third part of the change command is the violation key. Only the location
			// changes, and the other columns keep their sample values.
			b.Post("OnCodeViolationChange|" + m_Grid + "|4").Post("OnCodeViolationSave|btnSave", new Dictionary<string, string> { { "ebLocation", "Bedroom 2" } });
			Assert.Equal("3|OPEN|2026-12-08|Bedroom 2|Detector missing", Violation(4));
			b.Post("OnCodeViolationChange|" + m_Grid + "|4").Post("OnCodeViolationCancel|btnCancel");
			Assert.Contains("UseInspectionRecordResult.aspx", b.Url);

			Assert.Contains("Select a row in the list first.", b.Post("OnClickUpdateStatus|tpgCodeViolations_v_uccCodeViolations_view_btnUpdateStatus").Text);
			// Ticking both rows and then cancelling the dialog leaves violation 4 as it was.
			b.Post("OnClickUpdateStatus|tpgCodeViolations_v_uccCodeViolations_view_btnUpdateStatus", null, m_Tick + "0", m_Tick + "1");
			b.Post("OnUpdateStatusCancel|btnCancel");
			Assert.Equal("3|OPEN|2026-12-08|Bedroom 2|Detector missing", Violation(4));
			b.Post("OnClickUpdateStatus|tpgCodeViolations_v_uccCodeViolations_view_btnUpdateStatus", null, m_Tick + "0", m_Tick + "1");
			// Okay gives both ticked violations the new status and date, and appends the comment
			// to each one's existing comments after a <br><br>.
			b.Post("OnUpdateStatusOkay|btnOk", new Dictionary<string, string> { { "ebStatus", "CORR" }, { "ebViolatedStatusDateTime", "2026-12-14" }, { "ebCVComments", "Checked again" } });
			Assert.Equal("3|CORR|2026-12-14|Bedroom 2|Detector missing<br><br>Checked again", Violation(4));
			Assert.Equal("2|CORR|2026-12-14|Hall|Pram moved<br><br>Checked again", Violation(5));
			Assert.Contains("CORR", b.Rows("gInspCodeViols")[0]);
			// With a blank status and comment, only the date moves; the status and comments are
			// kept, not cleared.
			b.Post("OnClickUpdateStatus|tpgCodeViolations_v_uccCodeViolations_view_btnUpdateStatus", null, m_Tick + "0");
			b.Post("OnUpdateStatusOkay|btnOk", new Dictionary<string, string> { { "ebStatus", "" }, { "ebViolatedStatusDateTime", "2026-12-15" }, { "ebCVComments", "" } });
			Assert.Equal("3|CORR|2026-12-15|Bedroom 2|Detector missing<br><br>Checked again", Violation(4));

			b.Post("UseCVTypePopup|tpgCodeViolations_v_uccCodeViolations_view_ebCVType").Post("OnSearchSelect|view_btnSelect", null, "view$gdSearch$sel=1");
			Assert.Equal("SMOKE", b.Value("tpgCodeViolations_v$uccCodeViolations_view$ebCVType"));
		}

		[Fact]
		public void WithoutTheUpdateRightThereIsNoStatusUpdateNorEdit()
		{
			Assert.Contains("Update the status of the ticked violations", m_Web.ResultPageOfInspection2().Text);
			// The host signs in as a user without the update right. The status text and command
			// are gone, and posting the command anyway does not reach the update dialog.
			using (WebHost web = new WebHost(WebHost.Sample, "AGREEN"))
			{
				Browser b = web.ResultPageOfInspection2();
				Assert.Equal(2, b.Rows("gInspCodeViols").Count);
				Assert.DoesNotContain("Update the status of the ticked violations", b.Text);
				Assert.DoesNotContain("OnClickUpdateStatus", b.Html);
				b.Post("OnClickUpdateStatus|tpgCodeViolations_v_uccCodeViolations_view_btnUpdateStatus", null, m_Tick + "0");
				Assert.DoesNotContain("UpdateUseCodeViolationStatus.aspx", b.Url);
				// Changing rows is withheld too, while adding stays offered.
				Assert.DoesNotContain("OnCodeViolationChange|", b.Html);
				Assert.Contains("OnCodeViolationAdd|", b.Html);
			}
		}
	}
}
