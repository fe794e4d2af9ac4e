namespace Welririx.CDR.Use {
    using Welririx.UI.Web.Controls;
    using System;
    using Welririx.Core;
    
    
    /// <summary>
    ///Generated for the UseInspectionDetailsPopup view
    ///</summary>
 	/// <seealso cref="UseInspectionDetailsPopupApplet"/>
    public class UseInspectionDetailsPopup : Welririx.UI.Web.Controls.Page {
        
        /// <summary>
        ///Generated intName control
        ///</summary>
        protected Welririx.UI.Web.Controls.GridColumn intName;
        
        /// <summary>
        ///Generated PageNavBar control
        ///</summary>
        protected Welririx.UI.Web.Controls.NavigationBar PageNavBar;
        
        /// <summary>
        ///Generated button1 control
        ///</summary>
        protected Welririx.UI.Web.Controls.Button button1;
        
        /// <summary>
        ///Generated button2 control
        ///</summary>
        protected Welririx.UI.Web.Controls.Button button2;
        
        /// <summary>
        ///Generated button3 control
        ///</summary>
        protected Welririx.UI.Web.Controls.Button button3;
        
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
        ///Generated gridColumn4 control
        ///</summary>
        protected Welririx.UI.Web.Controls.GridColumn gridColumn4;
        
        /// <summary>
        ///Generated gridColumn5 control
        ///</summary>
        protected Welririx.UI.Web.Controls.GridColumn gridColumn5;
        
        /// <summary>
        ///Generated InspectionDetailTypeGrid control
        ///</summary>
        protected Welririx.UI.Web.Controls.Grid InspectionDetailTypeGrid;
        
        /// <summary>
        ///Generated gridColumn6 control
        ///</summary>
        protected Welririx.UI.Web.Controls.GridColumn gridColumn6;
        
        private void Page_Load(object sender, System.EventArgs e) {
		}
		
        /// <summary>
        /// Page_Load is attached before base.OnInit so it runs when the popup loads; it does
        /// nothing as written.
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
