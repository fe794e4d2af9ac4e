using System;
using System.ComponentModel;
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
	/// <summary>
	/// UseInspCodeViolation page provides access to modify UseInspectionCodeViolation records
	/// </summary>
	public class UseInspCodeViolation : Welririx.UI.Web.Controls.Page
	{
		/// <summary>
		/// Fields bind to the controls declared in the page markup, and each name must match a
		/// control ID there.
		/// </summary>
		protected Welririx.UI.Web.Controls.EditBox ebCodeViolation;
		protected Welririx.UI.Web.Controls.EditBox ebCodeViolDateTime;
		protected Welririx.UI.Web.Controls.EditBox ebCodeViolStatus;
		protected Welririx.UI.Web.Controls.EditBox ebCodeViolStatusDateTime;
		protected Welririx.UI.Web.Controls.HTMLComments HTMLComments2;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox5;
		protected Welririx.UI.Web.Controls.EditBox ebLocation;
		protected Welririx.UI.Web.Controls.EditBox Editbox1;
		protected Welririx.UI.Web.Controls.NavigationBar NBUseConditions;

	

		/// <summary>
		/// Empty load handler; the page itself adds no loading logic.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{


		}

		protected override void OnInit(System.EventArgs e)
		{
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			InitializeComponent();
			// Wiring Load comes first so Page_Load is attached before the base class initializes.
			base.OnInit(e);

		}
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);

		}

	}
}
