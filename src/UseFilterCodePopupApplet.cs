using System;
using System.Collections;
using System.Data;
using Welririx.Core;
using Welririx.Core.Data.Paging;
using Welririx.Search;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Use
{
	/// <summary>
	/// Lookup of the result codes an inspection type allows by its filter groups (every code when the
	/// type has no group of the kind, or a group shows all codes), beginning with the typed code.
	/// </summary>
	public class UseFilterCodePopupApplet : SearchApplet
	{
		public UseFilterCodePopupApplet()
		{
			DefaultTitle = "Result Codes";
		}

		public Result InitView(CDRFilterCodeGroupType groupType, int inspectionTypeKey, string code)
		{
			SaveStateValue("GroupType", groupType);
			SaveStateValue("InspectionTypeKey", inspectionTypeKey);
			SaveStateValue("Code", code ?? "");
			return InitView(true, true, PagePath + "/UseFilterCodePopup.ascx");
		}

		protected override Result InitialLoad()
		{
			SetControlValueContaining("ebResultCode", GetStateValue("Code"));
			return base.InitialLoad();
		}

		protected override Result LoadGridData(DataTablePager table, GridState gridState)
		{
			CDRFilterCodeGroupType groupType = (CDRFilterCodeGroupType)GetStateValue("GroupType");
			int typeKey = (int)GetStateValue("InspectionTypeKey");
			ArrayList removeMe = new ArrayList();
			foreach (DataRow row in table.Rows)
			{
				if (!CDRUtils.ValidateFilterCode(CDRProductFamily.Use, groupType, typeKey, Converter.CastToString(row["CODE"]), CurrentUser))
				{
					removeMe.Add(row);
				}
			}
			foreach (DataRow row in removeMe)
			{
				table.Rows.Remove(row);
			}
			return base.LoadGridData(table, gridState);
		}
	}
}
