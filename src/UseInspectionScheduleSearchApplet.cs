using System;
using System.Data;
using System.Collections;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data.Paging;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Core.Data;
using Welririx.Search;

namespace Welririx.CDR.Use
{
	/// <summary>
	/// Summary description for UseInspectionScheduleSearchApplet.
	/// </summary>
	public class UseInspectionScheduleSearchApplet : SearchApplet
	{
		/// <summary>
		/// Key under which the single template setup component is stored in CompList; InitView and
		/// InitView(key, ...) look it up by this ID to choose the user control.
		/// </summary>
		private const string m_TMPL = "TemplateSetup";
		protected string SessionPopupSource	{
			// Prefixed with the instance ID so two open copies of this applet keep separate popup
			// sources in the shared session.
			get { return VContext.InstanceId + "_SOURCE"; }
		}

		/// <summary>
		/// Retrieves the Record with default values in Modification Mode
		/// </summary>
		/// <returns></returns>
		protected override Result SetDefaultValues()
		{
			Result result = base.SetDefaultValues();
			if ( result.IsSuccess )
			{
				if ( CompList != null )
				{
					// only need one TemplateSetup record
					CompList.Clear();
				}

					// The template is loaded with the Use product family key; its PropertyOption
					// later decides between the parcel and the standard search control.
					ITemplateSetup oTmpl = (ITemplateSetup)NewComponent("Welririx.CDR.TemplateSetup", CurrentUser);
					if ( oTmpl != null )
					{
						// If NewComponent returns null, nothing is stored, and both InitView
						// overloads then return Success without opening a view.
						oTmpl.PrimaryKey = CDRProductFamily.Use;
						oTmpl.LoadByKey();
						CompList.Add(oTmpl, m_TMPL);
					}
			}
			return result;
		}

		/// <summary>
		/// InitView with applet key and other information to simulate a where clause
		/// </summary>
		/// <param name="key"></param>
		/// <param name="bOpenInWindow"></param>		
		/// <returns></returns>
		public Result InitView(object key, bool bOpenInWindow)
		{
			Result result = Result.Success;

			ITemplateSetup oTmpl = (ITemplateSetup)CompList.GetByID(m_TMPL);
			if ( oTmpl != null )
			{
				DBOperativeCollection oOpCol = new DBOperativeCollection();
				oOpCol.Add(new IDOperativeByCommonID("CDR.Use", "Inspection.UseApplication.UseApplicationKey", ComparisonOperator.Equal, key));
				// Matches a single space, so only inspections whose result code is blank are
				// returned for this application.
				oOpCol.Add(new IDOperativeByCommonID("CDR.Use", "Inspection.InspectionResult.Code", ComparisonOperator.Equal, " "));    // return records without Inspection Result, by empty result, and if not then by assigned to matching current user

				// The assigned-to filter is added only when the employee ID is not a single space;
				// otherwise every unresulted inspection for the application is shown.
				if ( CurrentUser.Employee.EmployeeID != " " )
				{
					oOpCol.Add(new IDOperativeByCommonID("CDR.Use", "Inspection.AssignedTo.EmployeeID", ComparisonOperator.Equal, CurrentUser.Employee.EmployeeID));
				}

				// Parcel sites get the control with parcel fields; every other option uses the
				// default control.
				if (oTmpl.PropertyOption == ApplicationSiteOption.Parcel)
				{
					result = InitView(bOpenInWindow, true, PagePath + "/UseInspectionScheduleSearchParcel.ascx", oOpCol);
				}
				else
				{
					result = InitView(bOpenInWindow, true, PagePath + "/UseInspectionScheduleSearch.ascx", oOpCol);
				}
			}

			return result;
		}

		/// <summary>
		/// InitView with the user control matching the property option
		/// </summary>
		/// <returns></returns>
		public override Result InitView()
		{
			Result result = Result.Success;
			// determine property option from template setup
			// call the correct user control
			ITemplateSetup oTmpl = (ITemplateSetup)CompList.GetByID(m_TMPL);
			if ( oTmpl != null )
			{
				if ( oTmpl.PropertyOption == ApplicationSiteOption.Parcel )
				{
					result = InitView(false, PagePath + "/UseInspectionScheduleSearchParcel.ascx");
				}
				else
				{
					result = InitView(false, PagePath + "/UseInspectionScheduleSearch.ascx");
				}
			}

			return result;
		}

		#region PerformSearch...
		/// <summary>
		/// add where criteria into op group
		/// </summary>
		/// <returns></returns>
		public override Result PerformSearch()
		{
			Result result = Result.Success;
			string controlName = null;
			bool controlValue = false;
      DBOperativeCollection ops = new DBOperativeCollection();

      DBOperativeCollection inspResultOps = new DBOperativeCollection();
      // The four conditions are ORed into one nested group and ANDed with the rest, so a row
      // passes when its result code is missing (Equal "null"), empty or a single space.
      inspResultOps.Add(new IDOperativeByCommonID("CDR.Use", "Inspection.InspectionResult.Code", (object)Welririx.Core.Data.ComparisonOperator.NotEqual));
      inspResultOps.Add(new IDOperativeByCommonID("CDR.Use", "Inspection.InspectionResult.Code", Welririx.Core.Data.ComparisonOperator.Equal, "null"));
      inspResultOps.Add(new IDOperativeByCommonID("CDR.Use", "Inspection.InspectionResult.Code", ComparisonOperator.Equal, ""));
      inspResultOps.Add(new IDOperativeByCommonID("CDR.Use", "Inspection.InspectionResult.Code", ComparisonOperator.Equal, " "));

      // This group is always added, so ops.Count is at least 1 and the base.PerformSearch branch
      // below is never reached.
      ops.Add(new IDOpNestCollection(inspResultOps, Concatinator.Or, Concatinator.And));

      IDictionaryEnumerator enumerator = VContext.ControlValues.GetEnumerator();
      if (enumerator != null)
      {
        while (enumerator.MoveNext())
        {
          controlName = enumerator.Key.ToString();
          // Control keys carry decorated prefixes, so matching is by suffix; the value is cast to
          // bool, so these checkboxes must post a bool.
          if (controlName.EndsWith("cbUnscheduledOnly"))
          {
            controlValue = (bool)enumerator.Value;
            if (controlValue)
              ops.Add(new IDOperativeByCommonID("CDR.Use", "Inspection.IsScheduled", ComparisonOperator.Equal, "N"));
          }
          else if (controlName.EndsWith("cbUnassignedOnly"))
          {
            controlValue = (bool)enumerator.Value;
            if (controlValue)
              ops.Add(new IDOperativeByCommonID("CDR.Use", "Inspection.IsAssigned", ComparisonOperator.Equal, "N"));
          }
        }
      }

      // Because of the result-code group, this condition always holds.
      if (ops.Count > 0)
      {
        result = PerformSearchAddingWhereOps(ops);
      }
      else
      {
        result = base.PerformSearch();
      }

			return result;

		}
		#endregion

    protected override Result LoadGridData(DataTablePager table, GridState gridState)
    {
      Result result = Result.Success;

      // Rows are filtered before the base loads the grid, so rows the user has no rights to never
      // reach the grid; paging counts may still include them.
      result += RemoveTypesWithoutAccess(ref table);

      result += base.LoadGridData(table, gridState);

      return result;
    }

    protected override void CleanUpStateSettings()
    {
      base.CleanUpStateSettings();

      // Drops the popup source left in session if the popup never returned.
      VContext.Session.Remove(SessionPopupSource);
    }

    /// <summary>
		/// Code to run after closing the UseInspectionScheduleApplet
		/// </summary>
		/// <param name="info"></param>
		/// <returns></returns>
		public Result UseInspectionScheduleClosed(params object[] info)
		{
      // clear the check boxes when returning from the Schedule applet
      GridState gridState = GetControlValueContaining("gUseInspections") as GridState;

      if (gridState != null)
      {
        // Clears the selections so scheduled rows are not still ticked when the grid is searched
        // again.
        gridState.ClearSelections();
      }

		  return PerformSearch();
		}

    /// <summary>
    /// Open UseInspectionScheduleApplet
    /// </summary>
    /// <returns></returns>
    public Result OnScheduleInspection()
    {
      Result result = Result.Success;
      ArrayList selectedInsp = null;

      selectedInsp = GetSelectedInspections();

      // GetSelectedInspections returns null when nothing is ticked, so both null and empty lead to
      // the message box.
      if ((selectedInsp != null) && (selectedInsp.Count > 0))
      {
        CallChildApplet("Welririx.CDR.Use.UseInspectionScheduleApplet", new EventDelegate(UseInspectionScheduleClosed), selectedInsp);
      }
      else
      {
        // user must hit the checkbox and select row(s) before scheduling can take place
        string errorMsg = LoadLocalString("GridEntryMustBeSelected");
        OpenMessageBox(errorMsg);
      }
      return result;
    }

    /// <summary>
    /// Open the UseInspectionScheduleApplet from the Map Draw
    /// </summary>
    /// <param name="complist"></param>
    /// <returns></returns>
    public Result OnScheduleInspectionFromMapDrawer(ComponentList complist)
    {
      Result result = Result.Success;
      ArrayList selectedInsp = null;

      selectedInsp = GetInspectionKeys(complist);

      // No selection check is made here, so an empty ComponentList still opens the schedule applet
      // with an empty list.
      CallChildApplet("Welririx.CDR.Use.UseInspectionScheduleApplet", new EventDelegate(UseInspectionScheduleClosed), selectedInsp);
      return result;
    }

    /// <summary>
    /// Open the UseInspectionScheduleApplet from GIS
    /// </summary>
    /// <param name="complist"></param>
    /// <returns></returns>
    public Result OnScheduleInspectionFromGIS(ComponentList complist)
    {
      ArrayList selectedInsp = GetInspectionKeys(complist);

      // No close callback is passed, so the search is not refreshed or cleared when scheduling
      // ends.
      return CallChildApplet("Welririx.CDR.Use.UseInspectionScheduleApplet", null, selectedInsp);            
    }

    /// <summary>
    /// Loop through the Grid ControlValue to see which of the check boxes are checked
    /// </summary>
    /// <returns></returns>
    private ArrayList GetSelectedInspections()
    {
      ArrayList retVal = null;
      // gridName starts as an empty string, never null, so the check below always passes; when no
      // grid is found, GetControlValue is called with "".
      string gridName = "";

      foreach (DictionaryEntry oControlValue in VContext.ControlValues)
      {
        if (oControlValue.Key.ToString().EndsWith("gUseInspections"))
        {
          gridName = oControlValue.Key.ToString();
          break;
        }
      }

      if (gridName != null)
      {
        GridState gs = GetControlValue(gridName) as GridState;
        if (gs != null)
        {
          if (gs.SelectedRows.Count > 0)
          {
            retVal = new ArrayList(gs.SelectedRows.Count);

            foreach (GridState.GridRow row in gs.SelectedRows)
            {
              foreach (GridState.GridCell cell in row.Cells)
              {
                // find the Inspection Key here.
                if ((cell.Column.ID != null) && (cell.Column.Bind.CompareTo("Inspection.InspectionKey") == 0))    // inspection key column
                {
                  retVal.Add(int.Parse(cell.Value.ToString()));
                  break;
                }
              }
            }
          }
        }
      }

      return retVal;
    }

    /// <summary>
    /// Every ComponentList value must be an IInspection, or the cast throws.
    /// </summary>
    private ArrayList GetInspectionKeys(ComponentList complist)
    {
      ArrayList retVal = new ArrayList(complist.Count);

      IInspection inspection;
      foreach (DictionaryEntry entry in complist)
      {
        inspection = (IInspection)entry.Value;
        retVal.Add(inspection.InspectionKey);
      }

      return retVal;
    }

    /// <summary>
    /// Open up the UseApplicationsPopup Applet
    /// </summary>
    /// <returns></returns>
    public Result UseApplicationsPopup()
    {
      Result result = Result.Success;

      object[] info = new object[1];
      // The single true flag is the only argument given to the UseApplicationsPopupApplet.
      info[0] = true;

      // set the source for the return to the applet.
      VContext.Session[SessionPopupSource] = VContext.SourceID;
      result = CallChildApplet("Welririx.CDR.Use.UseApplicationsPopupApplet", new EventDelegate(PopupClosed), info);

      return result;
    }

    /// <summary>
    /// PopupClosed
    /// </summary>
    /// <param name="info"></param>
    /// <returns></returns>
    public Result PopupClosed(params object[] info)
    {
      // cast the grid state value to a GridState.  
      if ((info != null) && (info.Length > 0) && ((info[0] is GridState)) && (VContext.Session[SessionPopupSource] != null))
      {
        // retrieve the dynamically appended source control from server context
        string tempSrc = (string)VContext.Session[SessionPopupSource];
        // The entry is removed before the key is checked, so a popup closed without a selection
        // also clears the source.
        VContext.Session.Remove(SessionPopupSource);

        // retrieve the selected key (should only be 1 since multiselect is false)
        GridState gs = info[0] as GridState;
        if (gs.SelectedKey != null)
        {
          // sets the control value with the selected key from the UseApplications popup.
          return SetControlValue(tempSrc, Converter.CastToString(gs.SelectedKey));
        }
      }
      return Result.Success;
    }

    private Result RemoveTypesWithoutAccess(ref DataTablePager table)
    {
      Result result = Result.Success;

      ArrayList removeMe = new ArrayList();

      foreach (DataRow dr in table.Rows)      // go through each row in the grid that is displaying in the search applet
      {
        // The direct string casts throw if INSPTYPE, APTYPE or USEAPPLSTATUS is DBNull.
        string inspType = (string)dr["INSPTYPE"];
        string applType = (string)dr["APTYPE"];
        string applStatus = (string)dr["USEAPPLSTATUS"];

        // Both the type-specific and the status-specific right paths go to one HaveAccRight call;
        // a row is dropped when that call returns false.
        if (!CurrentUser.HaveAccRight("CDR/Use/Application Types/" + applType + "/Inspection/" + inspType + "/Schedule Inspections/Schedule Inspections", "CDR/Use/Status Codes/Inspection/Schedule Inspections/Status/" + applStatus))
        {
          // access rights don't exist, mark for removal
          removeMe.Add(dr);
        }
      }

      // clear out the rows
      foreach (DataRow dr in removeMe)
      {
        // Rows are collected first and removed afterward, because removing them while enumerating
        // table.Rows would break the loop.
        table.Rows.Remove(dr);
      }

      return result;
    }
	}
}
