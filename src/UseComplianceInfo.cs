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

namespace Welririx.CDR.Use
{
	/// <summary>
	/// Page class for compliance information: status, status date and time, and violation status
	/// fields with a text template.
	/// </summary>
	public class UseComplianceInfo : Welririx.UI.Web.Controls.Page
    {
        protected Welririx.UI.Web.Controls.NavigationBar NBUseComplianceInfo;
        protected Welririx.UI.Web.Controls.EditBox EBStatusDateTime;
        protected Welririx.UI.Web.Controls.TextTemplate ttComplianceInfo;
        protected Welririx.UI.Web.Controls.EditBox EBViolationStatus;

        private void Page_Load(object sender, System.EventArgs e)
        {
        
            // The title is set again on load, after InitializeComponent has already set it, so
            // both places hold the same text.
            base.HeaderTitle = "Compliance Information";
        }

        protected override void OnInit(System.EventArgs e)
        {
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            InitializeComponent();

            
            // InitializeComponent runs before base.OnInit so that the Load handler and the header
            // title exist before the base page initializes.
            base.OnInit(e);  
        }
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			base.HeaderTitle = "Compliance Information";
            this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
