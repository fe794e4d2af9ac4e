/*
 * Page class for the screen that updates a code violation's status. It declares fields for a
 * navigation bar, group containers, status and status date edit boxes, and a comments control. Its
 * Page_Load handler is empty, so any behaviour comes from the base Page.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.Core;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.CDR.Use;

namespace Welririx.CDR.Use 
{
	public class UpdateUseCodeViolationStatus : Welririx.UI.Web.Controls.Page
	{
		protected System.Web.UI.HtmlControls.HtmlHead Head1;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		protected Welririx.UI.Web.Controls.GroupArea gbViolatedCode;
		protected Welririx.UI.Web.Controls.EditBox ebStatus;
		protected Welririx.UI.Web.Controls.EditBox ebViolatedStatusDateTime;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox2;
		protected Welririx.UI.Web.Controls.HTMLComments ebCVComments;
	
		/// <summary>
		/// Page_Load does nothing here; page setup is left to the base Page.
		/// </summary>
		protected void Page_Load(object sender, System.EventArgs e)
		{
		}
	}
}
