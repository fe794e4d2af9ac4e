using System;
using Welririx.Core;
using Welririx.Search;

namespace Welririx.CDR.Use
{
	/// <summary>
	/// Pick of a formula handler for a re-inspection formula; the pick closes it with the grid state,
	/// whose first column is the handler's display name, and Close with no values.
	/// </summary>
	public class UseReInspectionFrmlaPopupApplet : SearchApplet
	{
		public UseReInspectionFrmlaPopupApplet()
		{
			DefaultTitle = "Formula Popup";
		}

		public Result InitView(bool modal, string moniker, string formulaName, int formulaKey, string title, int option1, int option2, int option3)
		{
			DefaultTitle = title;
			return InitView(modal, true, PagePath + "/UseReInspectionFrmlaPopup.ascx");
		}

		/// <summary>Close hands no values: the formula callbacks read a missing pick as nothing set.</summary>
		public override Result OnSearchClose()
		{
			return CloseView(null);
		}
	}
}
