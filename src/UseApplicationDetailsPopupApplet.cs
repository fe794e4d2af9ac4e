using System;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Search;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Use
{
	/// <summary>
	/// Popup of the application detail types of one application type; the pick closes it with the
	/// type's description, an empty value and the type's key.
	/// </summary>
	public class UseApplicationDetailsPopupApplet : SearchApplet
	{
		public UseApplicationDetailsPopupApplet()
		{
			DefaultTitle = "Application Detail Types";
		}

		public Result InitView(int applicationTypeKey, bool modal)
		{
			DBOperativeCollection wheres = new DBOperativeCollection();
			wheres.Add(new IDOperativeByCommonID("CDR.Use", "ApplicationDetailType.ApplicationType", ComparisonOperator.Equal, applicationTypeKey));
			return InitView(modal, true, PagePath + "/UseApplicationDetailsPopup.ascx", wheres);
		}

		public Result OnDetailTypeSelected()
		{
			GridState gs = SearchGrid;
			if (gs == null || gs.SelectedRows.Count == 0)
			{
				return OpenMessageBox(LoadLocalString("GridEntryMustBeSelected"));
			}
			return CloseView(Converter.CastToString(gs.SelectedRows[0].Cells["ApplicationDetailType.Description"].Value), "", gs.SelectedKey);
		}
	}
}
