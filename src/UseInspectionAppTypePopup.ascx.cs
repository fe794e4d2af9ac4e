using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Welririx.Core;
using Welririx.Core.Business;
using static Welririx.Core.ServerApplication;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;
using Welririx.Search;

namespace Welririx.CDR.Use
{
	/// <summary>
	/// Code-behind for the application type lookup popup; it declares the search grid, edit boxes
	/// and layout controls, and has no behaviour of its own in this file.
	/// </summary>
	public abstract class UseInspectionAppTypePopup : System.Web.UI.UserControl
	{
        protected GridColumn gridColumn1;
        protected Grid gdSearch;

        protected EditBox Editbox1;
        protected EditBox Editbox2;
        protected GroupBox GroupBox1;
        protected SearchGridLayout Searchgridlayout2;
        protected GridColumn gcDescription;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}


		#region Page Init Method

		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent runs before base.OnInit so the Load handler is attached before
			// the control lifecycle begins.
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
		#endregion
	}
}
