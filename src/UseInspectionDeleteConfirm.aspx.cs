namespace Welririx.CDR.Use {
    using Welririx.UI.Web.Controls;
    using System;
    using Welririx.Core;
    
    
    /// <summary>
    ///Generated for the UseInspectionDeleteConfirm view
    ///</summary>
 	/// <seealso cref="UseInspectionDeleteConfirmApplet"/>
    public class UseInspectionDeleteConfirm : Welririx.UI.Web.Controls.Page {
        
        /// <summary>
        ///Generated NavigationBar1 control
        ///</summary>
        protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
        
        /// <summary>
        ///Generated GroupBox1 control
        ///</summary>
        protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
        
        /// <summary>
        ///Generated tbUseDeleteConfirm control
        ///</summary>
        protected Welririx.UI.Web.Controls.TextButton tbUseDeleteConfirm;
        
        private void Page_Load(object sender, System.EventArgs e) {
		}
		
        /// <summary>
        /// InitializeComponent must run before base.OnInit so Page_Load is wired before the page's
        /// Load event fires.
        /// </summary>
        override protected void OnInit(EventArgs e) {
            InitializeComponent();
            base.OnInit(e);
		}
        
        /// <summary>
        ///Generated InitializeComponent control
        ///</summary>
        private void InitializeComponent() {
            this.ID = "UseInspectionDeleteConfirm";
            this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
