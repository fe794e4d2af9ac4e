namespace Welririx.CDR.Use
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;
	

	/// <summary>
	///Class Name: CreateUseInspection
	///Class Description: Create Use Inspection Page
	///Filename: CreateUseInspection
	///Product: CDR Use
	///Module: Use
	///</summary>
	public class CreateUseInspection : Page
	{
		#region Web Form Designer generated code

		/// <summary>
		/// Initializes the view
		/// </summary>
		protected Welririx.UI.Web.Controls.Header hdrCreateUseInspection;
		/// <summary>
		/// Initializes the view
		/// </summary>
		protected Welririx.UI.Web.Controls.NavigationBar nbCreateUseInspection;
		/// <summary>
		/// Initializes the view
		/// </summary>
		protected Welririx.UI.Web.Controls.EditBox ebInspectionType;
		/// <summary>
		/// Initializes the view
		/// </summary>
		protected Welririx.UI.Web.Controls.EditBox ebApplicationNumber;
		/// <summary>
		/// Initializes the view
		/// </summary>
		protected Welririx.UI.Web.Controls.EditBox ebLocation;
		/// <summary>
		/// Initializes the view
		/// </summary>
		protected Welririx.UI.Web.Controls.EditBox ebAssignedTo;
		/// <summary>
		/// Initializes the view
		/// </summary>
		protected Welririx.UI.Web.Controls.NavigationBar nbCreateUseInspType;
		/// <summary>
		/// Initializes the view
		/// </summary>
		protected Welririx.UI.Web.Controls.HTMLComments hcComments;
		/// <summary>
		/// Initializes the view
		/// </summary>
		protected Welririx.UI.Web.Controls.EditBox ebCallDateTime;
		/// <summary>
		/// Initializes the view
		/// </summary>
		protected Welririx.UI.Web.Controls.EditBox ebScheduledDateTime;
		/// <summary>
		/// Initializes the view
		/// </summary>
		protected Welririx.UI.Web.Controls.GroupBox Groupbox2;
		/// <summary>
		/// Initializes the view
		/// </summary>
		protected Welririx.UI.Web.Controls.AttachmentsCtl AttachmentsCtl1;
		/// <summary>
		/// Initializes the view
		/// </summary>
		protected Welririx.UI.Web.Controls.GroupBox gbInspectionInfo;
		protected Welririx.UI.Web.Controls.EditBox ebTimePreference;

		/// <summary>
		/// Empty handler; the page does its work through the applet named in InitializeComponent
		/// rather than here.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
		}
	  
		/// <summary>
		/// Initializes the view
		/// </summary>
		/// <param name="e">Event argument</param>
		protected override void OnInit(EventArgs e)
		{
			// Wires the edit-box handlers and names the applet before the base OnInit runs, so the
			// applet and header title are set before the page lifecycle reaches them.
			InitializeComponent();
			base.OnInit(e);
		}

		/// <summary>
		/// Initializes the view
		/// </summary>
		private void InitializeComponent()
		{
      ((TextBox)ebApplicationNumber).TextChanged +=new EventHandler(ebApplicationNumber_TextChanged);
			((TextBox)ebInspectionType).TextChanged +=new EventHandler(ebInspectionType_TextChanged);
			((TextBox)ebCallDateTime).TextChanged +=new EventHandler(ebCallDateTime_TextChanged);
			((TextBox)ebTimePreference).TextChanged +=new EventHandler(ebTimePreference_TextChanged);
			Applet = "Welririx.CDR.Use.CreateUseInspectionApplet";
			HeaderTitle = "Create Use Inspection";
			this.Load += new EventHandler(Page_Load);

		}

		#endregion

		/// <summary>
		/// Not wired to any control in InitializeComponent; ebCallDateTime is attached to
		/// ebCallDateTime_TextChanged instead.
		/// </summary>
		private void EditBox1_TextChanged(object sender, System.EventArgs e)
		{
		}
		/// <summary>
		/// Attached to ebCallDateTime; it does nothing, so a date change has no effect until the
		/// applet reads the control.
		/// </summary>
		private void ebCallDateTime_TextChanged(object sender, System.EventArgs e)
		{
		}

		private void DropDownBox1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
		
		}

		/// <summary>
		/// Empty; inspection type lookup happens in SaveUseInspection, not on text change.
		/// </summary>
		private void ebInspectionType_TextChanged(object sender, System.EventArgs e)
		{
		}
		private void ebTimePreference_TextChanged(object sender, System.EventArgs e)
		{
		}

    /// <summary>
    /// Empty; the application number is read from the control when saving.
    /// </summary>
    private void ebApplicationNumber_TextChanged(object sender, System.EventArgs e)
    {
    }
	}
}
