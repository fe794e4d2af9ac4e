/*
 * Code-behind for the use inspection schedule search control. It holds application and inspection
 * search fields, a schedule-date range, unscheduled and unassigned filters, a map drawer, a search
 * grid layout and the inspections grid, which ASP.NET binds to these protected fields by control
 * ID. The class is abstract, so only a derived class can be instantiated, and its Load handler is
 * empty.
 */
namespace Welririx.CDR.Use 
{
	using System;
	using Welririx.Core.Data;
	using Welririx.Core.Business;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;

	public abstract class UseInspectionScheduleSearch : System.Web.UI.UserControl
	{
        protected Welririx.UI.Web.Controls.EditBox ebApplType;
        protected Welririx.UI.Web.Controls.EditBox ebPriority;

        protected Welririx.UI.Web.Controls.GroupBox gbAPSearchCriteria;
        
      protected Welririx.UI.Web.Controls.NavigationBar nbSearchUseAppl;

      protected Welririx.UI.Web.Controls.EditBox ebApNumber;

      protected Welririx.UI.Web.Controls.GroupBox gbInspSearchCriteria;
        protected Welririx.UI.Web.Controls.EditBox ebInspType;

        protected Welririx.UI.Web.Controls.EditBox ebAssignedTo;
        protected Welririx.UI.Web.Controls.SearchRange srScheduleDate;
        /// <summary>
        /// The unscheduled-only and unassigned-only checkboxes are plain fields here, with no
        /// handling in this class.
        /// </summary>
        protected Welririx.UI.Web.Controls.CheckBox cbUnscheduledOnly;
        protected Welririx.UI.Web.Controls.CheckBox cbUnassignedOnly;
        protected Welririx.UI.Web.Controls.EditBox ebSupervisor;
    protected Welririx.UI.Web.Controls.EditBox ebAddrArea;
    protected Welririx.UI.Web.Controls.Button button1;
    protected Welririx.UI.Web.Controls.Button button2;
    protected Welririx.UI.Web.Controls.MapDrawer MapDrawer1;
    protected Welririx.UI.Web.Controls.UserControlContainer UserControlContainer2;
    protected Welririx.UI.Web.Controls.Label lblAddress;
    protected Welririx.UI.Web.Controls.SearchGridLayout RG;
    protected Welririx.UI.Web.Controls.Grid gUseInspections;


    /// <summary>
    /// Attached to Load in InitializeComponent; it has no body.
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
      // The handler is wired before base.OnInit, so it is in place before the control's Load event
      // can fire.
      base.OnInit(e);
    }

    /// <summary>
    ///		Required method for Designer support - do not modify
    ///		the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {    
      this.Load += new System.EventHandler(this.Page_Load);

    }
    #endregion
  }
}
