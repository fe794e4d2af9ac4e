using System;
using Welririx.Core;
using Welririx.Search;

namespace Welririx.CDR.Use
{
	/// <summary>
	/// Popup of the code violation types; the grid's key is the type's code, which the pick hands back.
	/// </summary>
	public class UseCodeViolationTypePopupApplet : SearchApplet
	{
		public UseCodeViolationTypePopupApplet()
		{
			DefaultTitle = "Code Violation Types";
		}

		/// <summary>
		/// Opened with the modal flag, the component it is for and the inspection type's key.
		/// </summary>
		public Result InitView(bool modal, string componentName, int inspectionTypeKey)
		{
			return InitView(modal, true, PagePath + "/UseCodeViolationTypePopup.ascx");
		}
	}
}
