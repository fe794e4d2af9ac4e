namespace Welririx.CDR.Use {
    using Welririx.UI.Web.Controls;
    using System;
    using System.Web.UI.WebControls;
    
    
    /// <summary>
    ///Generated for the UseInspectionDetails view
    ///</summary>
 	/// <seealso cref="UseInspectionRecordResultApplet"/>
    public class UseInspectionDetails : System.Web.UI.UserControl {
        
        /// <summary>
        ///Generated gcKey control
        ///</summary>
        protected Welririx.UI.Web.Controls.GridColumn gcKey;
        
        /// <summary>
        ///Generated gridColumn1 control
        ///</summary>
        protected Welririx.UI.Web.Controls.GridColumn gridColumn1;
        
        /// <summary>
        ///Generated gridInspectionDetails control
        ///</summary>
        protected Welririx.UI.Web.Controls.Grid gridInspectionDetails;
        
        /// <summary>
        ///Generated gridApplicationDetails control
        ///</summary>
        protected Welririx.UI.Web.Controls.Grid gridApplicationDetails;
        
        private void Page_Load(object sender, System.EventArgs e) {
		}
		
        /// <summary>
        /// Event wiring in InitializeComponent runs before base.OnInit so Page_Load handles Load.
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
