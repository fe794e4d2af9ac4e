/*
 * Two abstract user-control base classes, each holding typed references to the controls of a
 * search screen for inspections: edit boxes and ranges for the criteria, a grid with its columns,
 * a navigation bar, a map drawer and a delete menu command. ASP.NET fills these protected fields
 * when the markup that inherits a class declares controls with the same IDs. Each class only hooks
 * an empty Page_Load handler to Load during OnInit. Any search, popup and delete logic runs in the
 * applet, which reads these controls' values by their IDs.
 */
namespace Welririx.CDR.Use {


    /// <summary>
    /// Base class for a variant of the screen that declares the same control fields as
    /// SearchUseInspections, so both markups can share the same control IDs.
    /// </summary>
    public abstract class SearchUseAssetInspections : System.Web.UI.UserControl {
        
        protected Welririx.UI.Web.Controls.EditBox ebApplType;
        
        protected Welririx.UI.Web.Controls.EditBox ebPriority;
        
        protected Welririx.UI.Web.Controls.GridColumn gridColumn1;
        
        protected Welririx.UI.Web.Controls.GridColumn gridColumn2;
        
        protected Welririx.UI.Web.Controls.GridColumn gridColumn3;
        
        protected Welririx.UI.Web.Controls.GridColumn gridColumn4;
        
        protected Welririx.UI.Web.Controls.GridColumn gridColumn5;
        
        protected Welririx.UI.Web.Controls.GridColumn gridColumn10;
        
        protected Welririx.UI.Web.Controls.GridColumn gcReviewNo;
        
        protected Welririx.UI.Web.Controls.EditBox ebInspBy;
        
        /// <summary>
        /// Inspection type popup results are written into the first control value whose key
        /// contains "ebInspType", so this ID must stay unchanged.
        /// </summary>
        protected Welririx.UI.Web.Controls.EditBox ebInspType;
        
        /// <summary>
        /// Delete reads the selected row from the control value whose key ends with
        /// "gUseInspections" and takes the cell bound to "Inspection.InspectionKey"; if this ID
        /// changes, no key is found and nothing is deleted.
        /// </summary>
        protected Welririx.UI.Web.Controls.Grid gUseInspections;
        
        protected Welririx.UI.Web.Controls.GridColumn gcInspApplKey;
        
        protected Welririx.UI.Web.Controls.GroupBox gbSearchCriteria;
        
        protected Welririx.UI.Web.Controls.NavigationBar nbSearchUseInsp;
        
        protected Welririx.UI.Web.Controls.EditBox ebApplName;
        
        protected Welririx.UI.Web.Controls.EditBox ebResult;
        
        protected Welririx.UI.Web.Controls.EditBox ebAssignedTo;
        
        protected Welririx.UI.Web.Controls.SearchRange srCallDate;
        
        protected Welririx.UI.Web.Controls.SearchRange srScheduledDate;
        
        protected Welririx.UI.Web.Controls.SearchRange srStartedDate;
        
        protected Welririx.UI.Web.Controls.SearchRange srCompletedDate;
        
        protected Welririx.UI.Web.Controls.SearchRange srInspNo;
        
        protected Welririx.UI.Web.Controls.EditBox ebApNumber;
        
        protected Welririx.UI.Web.Controls.Button button1;
        
        protected Welririx.UI.Web.Controls.MenuCommand mcDeleteInspection;
        
        protected Welririx.UI.Web.Controls.MapDrawer MapDrawer1;
        
        /// <summary>
        /// When checked, the applet's PerformSearch finds the control value whose key ends with
        /// "cbNoResultRecorded" and adds a condition that the inspection result code equals a
        /// single space.
        /// </summary>
        protected Welririx.UI.Web.Controls.CheckBox cbNoResultRecorded;
        
        protected Welririx.UI.Web.Controls.GridColumn gcAddress;
        
        protected Welririx.UI.Web.Controls.UserControlContainer UserControlContainer2;
        
        protected Welririx.UI.Web.Controls.Label lblAddress;
        
        protected Welririx.UI.Web.Controls.SearchGridLayout RG;
        
        protected Welririx.UI.Web.Controls.GridColumn gridColumn6;
        
        private void Page_Load(object sender, System.EventArgs e) {
        }
        
        /// <summary>
        /// InitializeComponent runs before base.OnInit so that the Load subscription is in place
        /// before the control reaches its Load stage.
        /// </summary>
        protected override void OnInit(System.EventArgs e) {
            this.InitializeComponent();
            base.OnInit(e);
        }
        
        private void InitializeComponent() {
            this.Load += new System.EventHandler(this.Page_Load);
        }
    }
       
    /// <summary>
    /// Base class for the markup loaded as "SearchUseInspections.ascx" by
    /// SearchUseInspectionsApplet.InitView.
    /// </summary>
    public abstract class SearchUseInspections : System.Web.UI.UserControl {
        
        protected Welririx.UI.Web.Controls.EditBox ebApplType;
        
        protected Welririx.UI.Web.Controls.EditBox ebPriority;
        
        protected Welririx.UI.Web.Controls.GridColumn gridColumn1;
        
        protected Welririx.UI.Web.Controls.GridColumn gridColumn2;
        
        protected Welririx.UI.Web.Controls.GridColumn gridColumn3;
        
        protected Welririx.UI.Web.Controls.GridColumn gridColumn4;
        
        protected Welririx.UI.Web.Controls.GridColumn gridColumn5;
        
        protected Welririx.UI.Web.Controls.GridColumn gridColumn10;
        
        protected Welririx.UI.Web.Controls.GridColumn gcReviewNo;
        
        protected Welririx.UI.Web.Controls.EditBox ebInspBy;
        
        protected Welririx.UI.Web.Controls.EditBox ebInspType;
        
        /// <summary>
        /// Same grid ID contract as in the asset variant: the delete flow looks up this control by
        /// the "gUseInspections" suffix.
        /// </summary>
        protected Welririx.UI.Web.Controls.Grid gUseInspections;
        
        protected Welririx.UI.Web.Controls.GridColumn gcInspApplKey;
        
        protected Welririx.UI.Web.Controls.GroupBox gbSearchCriteria;
        
        protected Welririx.UI.Web.Controls.NavigationBar nbSearchUseInsp;
        
        protected Welririx.UI.Web.Controls.EditBox ebApplName;
        
        protected Welririx.UI.Web.Controls.EditBox ebResult;
        
        protected Welririx.UI.Web.Controls.EditBox ebAssignedTo;
        
        protected Welririx.UI.Web.Controls.SearchRange srCallDate;
        
        protected Welririx.UI.Web.Controls.SearchRange srScheduledDate;
        
        protected Welririx.UI.Web.Controls.SearchRange srStartedDate;
        
        protected Welririx.UI.Web.Controls.SearchRange srCompletedDate;
        
        protected Welririx.UI.Web.Controls.SearchRange srInspNo;
        
        protected Welririx.UI.Web.Controls.EditBox ebApNumber;
        
        protected Welririx.UI.Web.Controls.Button button1;
        
        protected Welririx.UI.Web.Controls.MenuCommand mcDeleteInspection;
        
        protected Welririx.UI.Web.Controls.MapDrawer MapDrawer1;
        
        protected Welririx.UI.Web.Controls.CheckBox cbNoResultRecorded;
        
        protected Welririx.UI.Web.Controls.GridColumn gcAddress;
        
        protected Welririx.UI.Web.Controls.UserControlContainer UserControlContainer2;
        
        protected Welririx.UI.Web.Controls.Label lblAddress;
        
        protected Welririx.UI.Web.Controls.SearchGridLayout RG;
        
        protected Welririx.UI.Web.Controls.GridColumn gridColumn6;
        
        private void Page_Load(object sender, System.EventArgs e) {
        }
        
        /// <summary>
        /// Without InitializeComponent here, Page_Load would never be attached to Load.
        /// </summary>
        protected override void OnInit(System.EventArgs e) {
            this.InitializeComponent();
            base.OnInit(e);
        }
        
        private void InitializeComponent() {
            this.Load += new System.EventHandler(this.Page_Load);
        }
    }
}
