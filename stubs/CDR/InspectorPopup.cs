// Stand-in for the maker's framework, written from its callers in the Use inspections module.
// The inspector popup: a search of the employees who are inspectors; the pick closes it with the grid.
using System;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Search;

namespace Welririx.Resources
{
	public class InspectorPopupApplet : SearchApplet
	{
		protected override string CommonID
		{
			get { return "Resources"; }
		}

		/// <summary>Called with (modal, search on load, moniker of the class searched, bind of the key).</summary>
		public Result InitView(bool modal, bool searchOnLoad, string moniker, string keyBind)
		{
			DBOperativeCollection inspectors = new DBOperativeCollection();
			inspectors.Add(new IDOperativeByCommonID("Resources", "Employee.IsInspector", ComparisonOperator.Equal, true));
			return InitView(modal, true, "~/InspectorPopup.ascx", inspectors);
		}
	}
}
