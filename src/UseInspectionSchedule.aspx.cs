/*
 * Code-behind for the inspection scheduling page, which holds the edit boxes, checkboxes, group
 * boxes, comment control and navigation bar that ASP.NET binds to these protected fields by
 * matching control ID. Page_Load is wired during OnInit and does nothing.
 */
namespace Welririx.CDR.Use {
    using System;
    using System.ComponentModel;
    using Welririx.Core;
    using Welririx.Core.Data; 
    using Welririx.Core.Business;
    using Welririx.CDR;
    using Welririx.UI.Web.Controls;
    using Welririx.UI.Web.Events;
    
    public class UseInspectionSchedule : Welririx.UI.Web.Controls.Page
    {
        protected Welririx.UI.Web.Controls.EditBox ebCallDateTime;
        protected Welririx.UI.Web.Controls.EditBox ebScheduledDateTime;
        protected Welririx.UI.Web.Controls.EditBox ebTimePreference;
        protected Welririx.UI.Web.Controls.EditBox ebAssignedTo;
        protected Welririx.UI.Web.Controls.HTMLComments hcComments;
        protected Welririx.UI.Web.Controls.GroupBox Groupbox2;
        protected Welririx.UI.Web.Controls.GroupBox Groupbox5;
        protected Welririx.UI.Web.Controls.GroupBox Groupbox1;
        protected Welririx.UI.Web.Controls.CheckBox cbCallDate;
        protected Welririx.UI.Web.Controls.CheckBox cbScheduleDate;
        protected Welririx.UI.Web.Controls.CheckBox cbTimePref;
        protected Welririx.UI.Web.Controls.CheckBox cbAssignedTo;
        protected Welririx.UI.Web.Controls.CheckBox cbComments;
        protected Welririx.UI.Web.Controls.NavigationBar nbUseInspSchedule;

        /// <summary>
        /// Hooked to Load by InitializeComponent; it has no body, so the page adds no behaviour at
        /// load time.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
        }
    
        #region Web Form Designer generated code
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            // InitializeComponent runs before base.OnInit, so the Load handler is attached before
            // the page's Load event can fire.
            base.OnInit(e);
        }
        
        /// <summary>
        ///    Required method for Designer support - do not modify
        ///    the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {    
            this.Load += new System.EventHandler(this.Page_Load);

        }
        #endregion

    }
}
