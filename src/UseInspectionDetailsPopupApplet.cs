/*
 * Shows a popup that lists inspection detail types and hands the chosen one back to its caller.
 * InitView(key) loads the inspection for an integer key and saves its application status code in
 * state. It then sets the inspection type on the detail-type component that SetDefaultValues put
 * in CompList, and opens the modal page. InitialLoad queries the detail types into the grid and
 * disables Select, and OnRowSelected turns Select on once a row is selected. When RestrictResults
 * is set, rows the user lacks add rights for are dropped by running the query again, and
 * OnGridSelected closes the popup with the chosen type's namespace, class name and key.
 */
namespace Welririx.CDR.Use
{
	using System;
	using System.Collections;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Data;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.Data;
	using Welririx.Core.Data.Paging;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;
	using Welririx.Search;

	public class UseInspectionDetailsPopupApplet : ChildVisualApplet
	{
		private const string POPUPTITLE = "Inspection Detail Types";
		/// <summary>
		/// The ID under which SetDefaultValues registers the detail-type component and InitView and
		/// InitialLoad look it up; it is also the table name passed to the query builder.
		/// </summary>
		private const string m_DETAIL = "InspectionDetailType";
		private const string InspectionDetailTypeMoniker = "Welririx.CDR.Use.InspectionDetailType";
		private const string NavigationBarID = "PageNavBar";
		private const string NavigationBarSelectButtonID = "NavBarSelectButton";
		private const string InspectionDetailTypeGridID = "InspectionDetailTypeGrid";

		public UseInspectionDetailsPopupApplet()
		{
		}

		protected override string PageUrl
		{
			get
			{
				return PagePath + "/UseInspectionDetailsPopup.aspx";
			}
		}

		/// <summary>
		/// Reads as false when nothing is stored; InitView(key, restrictResults) sets it before the
		/// popup opens, and LoadInspectionDetailType reads it to filter rows by access rights.
		/// </summary>
		protected bool RestrictResults
		{
			get
			{
				return GetStateValue("RestrictResults") != null && (bool) GetStateValue("RestrictResults");
			}
			set
			{
				SaveStateValue("RestrictResults", value);
			}
		}

		/// <summary>
		/// Mirrors the Select button's disabled state in applet state, with false when nothing is
		/// stored.
		/// </summary>
		protected bool SelectBtnDisabled
		{
			get
			{
				return GetStateValue("SelectBtnDisabled") == null ? false : (bool) GetStateValue("SelectBtnDisabled");
			}
			set
			{
				SaveStateValue("SelectBtnDisabled", value);
			}
		}


		/// <summary>
		/// Also clears the status code that InitView(key) saves, so a later use of the applet
		/// starts without the previous inspection's filter values.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			this.ClearStateValue("RestrictResults");
			this.ClearStateValue("SelectBtnDisabled");
			this.ClearStateValue("StatusCode");
		}

		/// <summary>
		/// The component is registered only when the base defaults succeed, so later
		/// GetByID(m_DETAIL) lookups can return null and are checked for it.
		/// </summary>
		protected override Result SetDefaultValues()
		{
			Result result = base.SetDefaultValues();
			if (result.IsSuccess)
			{
				CompList.Add(InspectionDetailTypeMoniker, m_DETAIL);
			}
			return result;
		}

		public override Result InitView()
		{
			Result result = Result.Success;
			try
			{
				result = OpenModalWindow(PageUrl, 625, 296, POPUPTITLE);

			}
			catch(Exception err)
			{
				// An exception shows an error box, and the Success result set above is still
				// returned.
				OpenErrorBox(err);
			}
			return result;
		}

		public override Result InitView(object key)
		{
			Result result = Result.Success;
			// The component is created before the key is checked, and a null component also sends
			// control to the parameterless InitView.
			IInspection inspection = (IInspection) NewComponent("Welririx.CDR.Use.Inspection", this.CurrentUser);
			// Only a boxed int is accepted, so a long or string key falls through to the plain
			// InitView at the bottom.
			if (key != null && key.GetType() == typeof(int) && inspection != null)
			{
				inspection.InspectionKey = (int) key;
				result += inspection.LoadByKey();
				if (result.IsSuccess)
				{
					// Saved for the access check in LoadInspectionDetailType, which adds this code
					// to the status path.
					SaveStateValue("StatusCode", inspection.UseApplication.UseApplicationStatus.Code);
					try
					{
						IInspectionDetailType inspectionDetailType = (IInspectionDetailType) this.CompList.GetByID(m_DETAIL);
						if (inspectionDetailType != null)
						{
							// Loading the inspection type lets LoadInspectionDetailType read its
							// ApplicationType to choose the query filter.
							inspectionDetailType.InspectionType.InspectionTypeKey = inspection.InspectionType.InspectionTypeKey;
							result = inspectionDetailType.InspectionType.LoadByKey();
						}
						if (result.IsSuccess)
						{
							result = OpenModalWindow(PageUrl, 625, 296, POPUPTITLE);
						}
					}
					catch(Exception err)
					{
						OpenErrorBox(err);
					}
				}
				else
				{
					// A failed inspection load still opens the popup, but without a status code or
					// inspection type.
					result = InitView();
				}
			}
			else
			{
				result = InitView();
			}
			return result;
		}

		public Result InitView(object key, bool restrictResults)
		{
			// Stored in state before InitView, so it is still set when InitialLoad runs on the
			// popup page.
			this.RestrictResults = restrictResults;
			return this.InitView(key);
		}

		protected override Result InitialLoad()
		{
			Result result = Result.Success;
			result += base.InitialLoad();
			IInspectionDetailType inspectionDetailType = (IInspectionDetailType) this.CompList.GetByID(m_DETAIL);
			if (inspectionDetailType != null)
			{
				result += LoadInspectionDetailType(inspectionDetailType);
			}
			if (result.IsSuccess)
			{
				// No row is selected on first load, so Select starts disabled until OnRowSelected
				// enables it.
				this.SelectBtnDisabled = true;
				result += Page.AddCommand(new CmdSetInternalButtonDisabled(NavigationBarSelectButtonID, true));
			}
			return result;
		}

		public Result OnRowSelected()
		{
			Result result = Result.Success;
			bool disabled = false;
			// A missing grid state leaves disabled false, so the button is enabled; one or more
			// selected rows also give false, and zero rows give true.
			GridState gridState = (GridState) GetControlValueContaining(InspectionDetailTypeGridID);
			if (gridState != null)
			{
				disabled = gridState.SelectedRows.Count > 0 ? false : true;
			}
			SelectBtnDisabled = disabled;
			result += Page.AddCommand(new CmdSetInternalButtonDisabled(NavigationBarSelectButtonID, disabled));
			return result;
		}

		public Result OnGridSelected()
		{
			// Defaults returned when nothing is selected: empty namespace and class, and key 1.
			object[] pass = new object[3] {"", "", 1};
			GridState dgSearch = (GridState) GetControlValue(InspectionDetailTypeGridID);
			if (dgSearch.SelectedRows.Count > 0)
			{
				// The class name is split at its last dot; for example "A.B.C" gives namespace
				// "A.B" and class "C".
				string className = dgSearch.SelectedRows[0].Cells["InspectionDetailType.ClassName"].Value.ToString();
				if (className.Length > 0)
				{
					pass[0] = className.Substring(0, className.LastIndexOf("."));
					pass[1] = className.Substring(className.LastIndexOf(".") + 1);
				}
				pass[2] = dgSearch.SelectedKey;
			}
			return CloseModalView(pass);
		}

		//Private Methods

		private Result LoadInspectionDetailType(IInspectionDetailType inspectionDetailType)
		{
			// The first query selects the detail types, filtered by application type or by a
			// non-null class name and ordered by description. With RestrictResults, a second query
			// excludes keys the user may not add.
			Result result = Result.Success;
			SqlBuilder sqlBuilder = new SqlBuilder(inspectionDetailType.UserInfo.UsersDefaultProvider);
			sqlBuilder.InitializeQuery();
			DBOperativeCollection dbOperativeCollection = new DBOperativeCollection();
			// When the key is 1 or less, the code instead keeps every type that has a class name.
			if (inspectionDetailType.InspectionType.ApplicationType.ApplicationTypeKey > 1)
			{
				dbOperativeCollection.Add(new IDOperativeByCommonID("CDR.Use", "InspectionDetailType.InspectionType.ApplicationType", ComparisonOperator.EqualTo, inspectionDetailType.InspectionType.ApplicationType.ApplicationTypeKey));
			}
			else
			{
				dbOperativeCollection.Add(new IDOperativeByCommonID("CDR.Use", "InspectionDetailType.ClassName", ComparisonOperator.IsNotNull, "null"));
			}
			if (dbOperativeCollection.Count > 0)
			{
				sqlBuilder.SetAllWhereOperatives(dbOperativeCollection);
			}
			sqlBuilder.AddTableToQuery("CDR.Use", m_DETAIL);
			sqlBuilder.AddTableToQuery("CDR.Use", "InspectionDetailType.InspectionType.ApplicationType");
			sqlBuilder.AddTableToQuery("CDR.Use", "InspectionDetailType.AddOnConditionFormula");
			sqlBuilder.AddTableToQuery("CDR.Use", "InspectionDetailType.InspectionType.AddOnProcessState");
			sqlBuilder.AddSelectColumn("CDR.Use", "InspectionDetailType.InspectionDetailTypeKey");
			sqlBuilder.AddSelectColumn("CDR.Use", "InspectionDetailType.Description");
			sqlBuilder.AddSelectColumn("CDR.Use", "InspectionDetailType.AddOnConditionFormula.HandlerDisplayName");
			sqlBuilder.AddSelectColumn("CDR.Use", "InspectionDetailType.DisplayOrder");
			sqlBuilder.AddSelectColumn("CDR.Use", "InspectionDetailType.PagePath");
			sqlBuilder.AddSelectColumn("CDR.Use", "InspectionDetailType.ClassName");
			sqlBuilder.AddSelectColumn("CDR.Use", "InspectionDetailType.AccessItem");
			sqlBuilder.AddOrderBy("CDR.Use", "InspectionDetailType.Description");

			DataSetPager dsp;
			result = sqlBuilder.ExecuteSql(out dsp);
			if (result.IsSuccess && RestrictResults)
			{
				ArrayList indexToDelete = new ArrayList();
				DataTablePager dt = dsp.Tables[0];
				foreach (DataRow crow in dt.Rows)
				{
					// Rows are read by their database column names, not by the logical names used
					// in the query builder.
					int inspDetailType = Converter.CastToInt(crow["APUSEINSPDTLTYPEKEY"]);
					int iAccessId = this.CurrentUser.GetProvider().GetInt(crow["ACCESSID"]);
					// Rows whose access ID is 0 or 1 are always excluded from a restricted list.
					if (iAccessId != 0 && iAccessId != 1)
					{
						string[] pathStatusCode = new string[2];
						// GetAccPath fills the first slot with the access path for this ID, and a
						// failed lookup excludes the row.
						Result accPathResult = this.CurrentUser.GetAccPath(iAccessId, ref pathStatusCode[0]);
						if (accPathResult.IsSuccess)
						{
							int iIndx = pathStatusCode[0].LastIndexOf("/");
							bool hasAccess = false;
							string statusCode = "";
							if(GetStateValue("StatusCode") != null)
								statusCode = GetStateValue("StatusCode").ToString();
							// Drops the last path segment, so "X/Y/View" becomes "X/Y" and the
							// right checked is "X/Y/Add" against the status path plus the saved
							// code.
							pathStatusCode[0] = pathStatusCode[0].Remove(iIndx, pathStatusCode[0].Length - iIndx);
							pathStatusCode[1] = "CDR/Use/Status Codes/Inspection/Inspection Detail/Add/Status/";
							hasAccess = this.CurrentUser.HaveAccRight(pathStatusCode[0] + "/Add", pathStatusCode[1] + statusCode);
							if(!hasAccess)
								indexToDelete.Add(inspDetailType);
						}
						else
							indexToDelete.Add(inspDetailType);
					}
					else
						indexToDelete.Add(inspDetailType);
				}
				if (result.IsSuccess && indexToDelete.Count > 0)
				{
					// The NOT IN filter is added to the first filter, and running the query again
					// replaces dsp with the reduced result.
					dbOperativeCollection.Add(new IDOperativeByCommonID("CDR.Use", "InspectionDetailType.InspectionDetailTypeKey", ComparisonOperator.NotIn, indexToDelete));
					sqlBuilder.SetAllWhereOperatives(dbOperativeCollection);
					result = sqlBuilder.ExecuteSql(out dsp);
				}
			}
			if (result.IsSuccess)
			{
				// Fills the posted grid state if there is one, and otherwise the Grid control
				// found by ID.
				GridState dgSearch = (GridState) GetControlValue(InspectionDetailTypeGridID);
				if (dsp.Tables.Count > 0)
				{
					DataTablePager dt = dsp.Tables[0];
					if (dgSearch != null)
					{
						dgSearch.AddData(dt);
					}
					else if (dgSearch == null)
					{
						Grid dgResults = (Grid) FindControl(InspectionDetailTypeGridID);
						if (dgResults != null)
						{
							dgResults.AddData(dt);
						}
					}
				}
			}
			return result;
		}
	}
}
