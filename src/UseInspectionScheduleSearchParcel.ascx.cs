/*
 * Code-behind for the parcel variant of the inspection schedule search, which
 * UseInspectionScheduleSearchApplet loads when the template's property option is Parcel. The
 * protected fields receive the markup's controls by ID. The applet does not use these fields and
 * finds its controls by name suffix instead, so renaming a control ID changes what the applet
 * reads.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Use
{
	/// <summary>
	///		Summary description for UseInspectionScheduleSearchParcel.
	/// </summary>
	public abstract class UseInspectionScheduleSearchParcel : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.NavigationBar nbSearchUseAppl;
		protected Welririx.UI.Web.Controls.EditBox ebApNumber;
		protected Welririx.UI.Web.Controls.EditBox ebApplType;
		protected Welririx.UI.Web.Controls.EditBox ebPriority;
		protected Welririx.UI.Web.Controls.EditBox ebParcel;
		protected Welririx.UI.Web.Controls.EditBox ebParcelArea;
		protected Welririx.UI.Web.Controls.GroupBox gbAPSearchCriteria;
		protected Welririx.UI.Web.Controls.EditBox ebInspType;
		protected Welririx.UI.Web.Controls.EditBox ebAssignedTo;
		protected Welririx.UI.Web.Controls.EditBox ebSupervisor;
		protected Welririx.UI.Web.Controls.SearchRange srScheduleDate;
		protected Welririx.UI.Web.Controls.EditBox ebInspResult;
		/// <summary>
		/// When checked, this box makes the applet's PerformSearch require Inspection.IsScheduled
		/// to equal "N". The next box does the same for Inspection.IsAssigned.
		/// </summary>
		protected Welririx.UI.Web.Controls.CheckBox cbUnscheduledOnly;
		protected Welririx.UI.Web.Controls.CheckBox cbUnassignedOnly;
		protected Welririx.UI.Web.Controls.GroupBox gbInspSearchCriteria;
		protected Welririx.UI.Web.Controls.Button button1;
		protected Welririx.UI.Web.Controls.SearchGridLayout RG;
		protected Welririx.UI.Web.Controls.GridColumn gcAppType;
		/// <summary>
		/// The applet reads the Inspection.InspectionKey cell of each selected row here to open the
		/// schedule applet.
		/// </summary>
		protected Welririx.UI.Web.Controls.Grid gUseInspections;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent attaches Page_Load to Load before base.OnInit runs.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: Dit Call is vereist voor de ASP.NET Web Formulier Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Vereiste methode voor Designer-ondersteuning. Wijzig de inhoud van de methode niet met de code-editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
