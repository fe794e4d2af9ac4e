/*
 * Opens the inspection search popup control through SearchApplet, either with a fixed title or
 * with a modal flag the caller chooses.
 */
namespace Welririx.CDR.Use
{
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Search;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;
	using Welririx.Core.Data;

	public class UseInspectionPopupApplet : SearchApplet
	{
		public UseInspectionPopupApplet()
		{
		}

		public override Result InitView()
		{
			DefaultTitle = "Use Inspection Popup Form";
			// Both overloads load the same control path; this one passes true as its only flag,
			// and InitView(bool) passes the caller's modal flag followed by true.
			return base.InitView(true, PagePath + "/UseInspectionPopup.ascx");
		}

		public Result InitView(bool modal)
		{
			return base.InitView(modal, true, PagePath + "/UseInspectionPopup.ascx");
		}
	}
}
