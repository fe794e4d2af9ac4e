namespace Welririx.CDR.Use {
    using Welririx.UI.Web.Controls;
    using System;
    using Welririx.Core;
    
    
    /// <summary>
    ///Generated for the UseInspectionDetailLog view
    ///</summary>
 	/// <seealso cref="UseInspectionDetailLogApplet"/>
    public class UseInspectionDetailLog : Welririx.UI.Web.Controls.Page {
        
        /// <summary>
        ///Generated ebDescription control
        ///</summary>
        protected Welririx.UI.Web.Controls.EditBox ebDescription;
        
        /// <summary>
        ///Generated nbDetail control
        ///</summary>
        protected Welririx.UI.Web.Controls.NavigationBar nbDetail;
        
        /// <summary>
        ///Generated GroupBox1 control
        ///</summary>
        protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
        
        /// <summary>
        ///Generated gridColumn1 control
        ///</summary>
        protected Welririx.UI.Web.Controls.GridColumn gridColumn1;
        
        /// <summary>
        ///Generated gridColumn2 control
        ///</summary>
        protected Welririx.UI.Web.Controls.GridColumn gridColumn2;
        
        /// <summary>
        ///Generated gridColumn3 control
        ///</summary>
        protected Welririx.UI.Web.Controls.GridColumn gridColumn3;
        
        /// <summary>
        ///Generated button1 control
        ///</summary>
        protected Welririx.UI.Web.Controls.Button button1;
        
        /// <summary>
        ///Generated gDetailsLog control
        ///</summary>
        protected Welririx.UI.Web.Controls.Grid gDetailsLog;
        
        private void Page_Load(object sender, System.EventArgs e) {
		}
		
        /// <summary>
        /// Wires Page_Load before base initialisation, so the handler is in place before the Load
        /// event.
        /// </summary>
        override protected void OnInit(EventArgs e) {
            InitializeComponent();
            base.OnInit(e);
		}
        
        /// <summary>
        ///Generated InitializeComponent control
        ///</summary>
        private void InitializeComponent() {
            this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
