namespace Welririx.CDR.Use
{
	using System;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.HtmlControls;
	using Welririx.UI.Web.Controls;

	/// <summary>
	/// Use Inspection Record Result
	/// </summary>
	public class UseInspectionRecordResult : InfoViewerPage
	{
		

		// Declaration of Browser Client Variables
		// These variables are included in all Welririx documents and should not be moved or changed.
		
		protected GroupBox GroupBox1;
		protected EditBox ebReviewNo;
		protected EditBox ebApplicationNumber;
		protected EditBox ebInspectionType;
		protected TabPane tpResultInfo; 
		protected TabPage tpgProblems; 
		protected EditBox ebInspectionNo; 
		protected Button button1; 
		protected Button button2;
		protected TabPage tpgAttachments;
		protected EditBox ebInspTypeNo;
		protected EditBox ebLocation;
		protected TabPage tpgApplViewer9; 
		protected NavigationBar nbUseInspectionRecordResult;

		public UseInspectionRecordResult()
		{
		}

		private void Page_Load(object sender, System.EventArgs e)
		{
		}
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			this.InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.HeaderTitle = "Use Inspection - Record Result InfoViewer";   //Do not remove this line
			this.Load += new System.EventHandler(this.Page_Load);

		}
	}
}
