using System;
using Welririx.Core;
using Welririx.Search;

namespace Welririx.CDR.Use
{
	/// <summary>
	/// Search popup of use applications (number, type, status, address); the grid's key is the
	/// application number, so the pick closes the popup with the grid state that carries it.
	/// </summary>
	public class UseApplicationsPopupApplet : SearchApplet
	{
		public UseApplicationsPopupApplet()
		{
			DefaultTitle = "Use Applications";
		}

		public Result InitView(bool modal)
		{
			return InitView(modal, true, PagePath + "/UseApplicationsPopup.ascx");
		}
	}
}
