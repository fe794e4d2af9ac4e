namespace Welririx.CDR.Use
{
	using System.Web;
	using System.Web.UI.HtmlControls;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.UI.Web.Controls;

/// <summary>
/// Use Inspection Record Code Violations
/// </summary>
	public class UseInspectionRecordCodeViolations : Page
	{

		// Declaration of Browser Client Variables
		// These variables are included in all Welririx documents and should not be moved or changed.

		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected NavigationBar NavigationBar1;

		//Code Violation  Search
		protected GroupArea gbCodeViolationSearch;

		/// <summary>
		/// Field names must match the control ids in the page markup or the fields stay null.
		/// </summary>
		protected CheckBox ckEffectiveOnly;  
		protected EditBox ebCodeViol; 
		protected EditBox ebCVGroup; 
		protected EditBox ebDescription; 
		protected GroupArea gbCodeViolationSearchGrid; 
		protected Grid gdSearch; 
		protected GridColumn gcCodeViol; 
		protected GridColumn gcCVGrp; 
		protected GridColumn gcDescription; 
		protected GridColumn gcCodeViolText;
		protected GridColumn gcEffDate; 
		protected GridColumn gcExpDate; 

		//Code Violation Details
		protected GroupArea gbViolatedCode;

		protected EditBox ebViolatedDateTime;  
		protected EditBox ebViolatedStatus; 
		protected EditBox ebViolatedStatusDateTime; 
		protected EditBox ebViolatedLocation; 
		
		// Code Violation Comments
		protected GroupBox gbHtmlComments; 
		protected HTMLComments htmlCodeViolationComments; 


		public UseInspectionRecordCodeViolations()
		{
		}

	}
}
