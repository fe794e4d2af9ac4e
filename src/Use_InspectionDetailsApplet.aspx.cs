namespace Welririx.CDR.Use {
    using Welririx.Core;
    using Welririx.UI.Web.Controls;
    using System;
    using System.Web.UI.WebControls;
    
    
    /// <summary>
    ///Generated for the Use InspectionDetails view
    ///</summary>
 	/// <seealso cref="UseInspectionDetailsApplet"/>
    public class ProjInspectionDetailBlankPage : System.Web.UI.UserControl {
        private void Page_Load(object sender, System.EventArgs e) {
		}
		
        /// <summary>
        /// Page_Load is wired here before base initialisation runs.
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
