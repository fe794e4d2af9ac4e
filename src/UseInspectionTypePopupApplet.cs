/*
 * Drives a popup search over inspection types and narrows the results by application type, process
 * state, effective and expire dates, and the current user's access rights. The InitView overloads
 * all show the same user control and store their options: the application type key goes in session
 * under an instance-prefixed name, and the restrict, must-have and process state flags go in
 * applet state. PerformSearch reads these options to add where operatives, LoadGridData reads them
 * to prune or empty the rows, and CleanUpStateSettings removes them. InitialLoad and PerformSearch
 * unbox the session key as an int, so the key must already be stored as an int when they run.
 */
using System;
using System.Collections;
using System.Data;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.Search;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.Use
{
	/// <summary>
	/// Summary description for UseInspectionTypePopupApplet.
	/// </summary>
	public class UseInspectionTypePopupApplet : SearchApplet
	{
    /// <summary>
    /// This is the ID under which the IInspection overload adds its inspection to CompList and
    /// RemoveTypesWithoutAccess fetches it back. It is also a segment of both access paths.
    /// </summary>
    private const string m_Inspection = "Inspection";

		public UseInspectionTypePopupApplet()
		{
			DefaultTitle = "Inspection Type Popup";
		}

		/// <summary>
		/// The prefix VContext.InstanceId keeps this entry apart from the entries of instances
		/// whose id differs.
		/// </summary>
		protected string SessionApplTypeKey	{
			get { return VContext.InstanceId + "_APPLTYPEKEY"; }
		}

		protected bool RestrictResults
		{
			get { 
				return this.GetStateValue("RestrictResults") != null && (bool)this.GetStateValue("RestrictResults") == true;
			}
			set
			{
				this.SaveStateValue("RestrictResults", value);
			}
		}

		protected string SessionApplStatusCode
		{
			get { return VContext.InstanceId + "_APPLSTATUSCODE"; }
		}

		/// <summary>
		/// When this is true and the stored application type key is 1 or less, LoadGridData empties
		/// the grid.
		/// </summary>
		protected bool MustHaveApplicationType
		{
			get { 
				if (this.GetStateValue("MustHaveApplicationType") == null)
				{
					return false;
				}
				return (bool)this.GetStateValue("MustHaveApplicationType");
			}
			set
			{
				this.SaveStateValue("MustHaveApplicationType", value);
			}
		}

		protected override Result InitialLoad()
		{
			int useAppTypeKey = (int)this.VContext.Session[SessionApplTypeKey] ; 

			// Only a key of exactly 1 shows the gcApplicationType column. For that key
			// PerformSearch adds no application type filter, so the results can span several
			// types.
			if (useAppTypeKey == 1)
			{
				GridColumn fieldGridColumn = (GridColumn)FindControl("gcApplicationType");
				if (fieldGridColumn != null)
				{
					fieldGridColumn.HideAlways = false;
				}
			}  
			return base.InitialLoad();
		}

		/// <summary> 
		/// just used by the server tag so that net 1.0 can call
		/// </summary>
		/// <returns></returns>
		public override Result InitView()
		{
			return base.InitView(true, PagePath + "/UseInspectionTypePopup.ascx");
		}

		/// <summary>
		/// does default for non-2.0 clients
		/// </summary>
		/// <param name="modal"></param>
		/// <returns></returns>
		public Result InitView(bool modal)
		{
			// All the other overloads end here or in the wheres variant below, so all of them show
			// UseInspectionTypePopup.ascx.
			return base.InitView(modal, true, PagePath + "/UseInspectionTypePopup.ascx");
		}

		public Result InitView(bool modal, DBOperativeCollection wheres)
		{
			return base.InitView(modal, true, PagePath + "/UseInspectionTypePopup.ascx", wheres);
		}

    public Result InitView(bool modal, int nUseApplTypeKey)
    {
      Result result = InitView(modal);

      // The key is stored after the view is initialised, and PerformSearch filters on it only when
      // it is above 1.
      this.VContext.Session[SessionApplTypeKey] = nUseApplTypeKey;

      return result;
    }

    public Result InitView(bool modal, int nUseApplTypeKey, int nProcessStateKey)
    {
      Result result = InitView(modal);

      this.VContext.Session[SessionApplTypeKey] = nUseApplTypeKey;
      // PerformSearch reads this back, and a value above 1 adds a process state filter. For
      // example, InitView(modal, 5, 3) filters on application type 5 and process state 3.
      this.SaveStateValue("ProcessStateKey", nProcessStateKey);

      return result;
    }

    public Result InitView(bool modal, int nUseApplTypeKey, bool restrictResults)
    {
      Result result = InitView(modal);

      this.RestrictResults = restrictResults;
      this.VContext.Session[SessionApplTypeKey] = nUseApplTypeKey;

      return result;
    }

    public Result InitView(bool modal, int nUseApplTypeKey, bool restrictResults, bool mustHaveApplType)
    {
      MustHaveApplicationType = mustHaveApplType;
      return InitView(modal, nUseApplTypeKey, restrictResults);
    }

    public Result InitView(bool modal, int nUseApplTypeKey, string sUseStatusCode, bool restrictResults)
    {
      Result result = InitView(modal);

      RestrictResults = restrictResults;
      this.VContext.Session[SessionApplTypeKey] = nUseApplTypeKey;
      this.VContext.Session[SessionApplStatusCode] = sUseStatusCode;

      return result;
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="modal"></param>
    /// <param name="oInspection"></param>
    /// <param name="restrictResults"></param>
    /// <param name="InspCode"></param>
    /// <param name="InspDescription"></param>
    /// <returns></returns>
    public Result InitView(bool modal, IInspection oInspection, bool restrictResults, string InspCode, string InspDescription)
    {
        Result result = Result.Success;
        DBOperativeCollection oWheres = new DBOperativeCollection();

        // Each non-empty text adds a BeginsWith filter. When both texts are empty, the plain view
        // with no preset wheres is used.
        if(InspCode.Length > 0)
        {
            oWheres.Add(new IDOperativeByCommonID("CDR.Use", "InspectionType.Code", ComparisonOperator.BeginsWith, InspCode));
        }
        if(InspDescription.Length > 0)
        {
            oWheres.Add(new IDOperativeByCommonID("CDR.Use", "InspectionType.Description", ComparisonOperator.BeginsWith, InspDescription));
        }
        if(oWheres.Count > 0)
        {
            result = InitView(modal, oWheres);
        }
        else
        {
            result = InitView(modal);
        }

        RestrictResults = restrictResults;
        // The application type key comes from the inspection's use application, so filtering and
        // access checks follow that inspection.
        this.VContext.Session[SessionApplTypeKey] = oInspection.UseApplication.ApplicationType.ApplicationTypeKey;
        // RemoveTypesWithoutAccess leaves every row in place when no inspection is stored under
        // this ID.
        CompList.Add(oInspection, m_Inspection);

        return result;
    }

    protected override Result PerformSearch(DBOperativeCollection wheres, bool substitute)
    {
      Result result = Result.Success;

      // This stays 1, which adds no process state filter, when no overload saved ProcessStateKey.
      int nProcessStateKey = 1;

      // add the information to the whereclause then execute the search inside of the base.
      int useAppTypeKey = (int)this.VContext.Session[SessionApplTypeKey];

      if (this.GetStateValue("ProcessStateKey") != null)
      {
        nProcessStateKey = (int)this.GetStateValue("ProcessStateKey");
      }

      // If the first where's value is an empty string, that where is dropped. Otherwise the first
      // where is retargeted to InspectionType.Code, so a value of "AB" is compared against the
      // type code whatever field it named before.
      if (wheres == null)
      {
        wheres = new DBOperativeCollection();
      }
      else if (wheres.Count > 0 && wheres[0].Value != null && wheres[0].Value.ToString().Length == 0)
      {
        wheres.RemoveAt(0);
      }
      else if (wheres.Count > 0)
      {
        IDOperativeByCommonID oOp = wheres[0] as IDOperativeByCommonID;
        oOp.QualifiedCommonID = "InspectionType.Code";
      }

      if (wheres != null)
      {
        // A key of 1 or less adds no application type filter, so every application type is
        // searched.
        if (useAppTypeKey > 1) 
        {
          wheres.Add(new IDOperativeByCommonID("CDR.Use", "InspectionType.ApplicationType.ApplicationTypeKey", ComparisonOperator.Equal, useAppTypeKey));
        }

        if (nProcessStateKey > 1)
        {
          wheres.Add(new IDOperativeByCommonID("CDR.Use", "InspectionType.AddOnProcessState.ProcessStateKey", ComparisonOperator.Equal, nProcessStateKey));
        }

        // When the checkbox's decorated name is not found, the date filters are applied anyway.
        // Otherwise they are applied only when the box is checked.
        string sControlName = GetDecoratedName("ckEffectiveOnly");
        // Each nested OR group, with Equal "null" and a date test, keeps a row when its date is
        // not set or passes the date test. For example, with a date of today, an effective date of
        // today passes and an expire date of today fails.
        if ((sControlName == null) || ((bool)GetControlValue(sControlName) == true))
        {
          string sCommon = "CDR.Use";
          string sClass = "InspectionType";
          DBOperativeCollection oOpCol = new DBOperativeCollection();
          oOpCol.Add(new IDOperativeByCommonID(sCommon, sClass + ".EffectiveDate", ComparisonOperator.Equal, "null"));
          oOpCol.Add(new IDOperativeByCommonID(sCommon, sClass + ".EffectiveDate", ComparisonOperator.LessEqual, ServerApplication.GetDateToday()));
          wheres.Add(new IDOpNestCollection(oOpCol, Concatinator.Or, Concatinator.And));

          DBOperativeCollection oOpCol2 = new DBOperativeCollection();
          oOpCol2.Add(new IDOperativeByCommonID(sCommon, sClass + ".ExpireDate", ComparisonOperator.Equal, "null"));
          oOpCol2.Add(new IDOperativeByCommonID(sCommon, sClass + ".ExpireDate", ComparisonOperator.GreaterThan, ServerApplication.GetDateToday()));
          wheres.Add(new IDOpNestCollection(oOpCol2, Concatinator.Or, Concatinator.And));
        }

        result = base.PerformSearch(wheres, substitute);
      }

      return result;
    }

    /// <summary>
    /// Session entries are removed before the base cleanup, and applet state values are cleared
    /// after it. Each session entry is checked first, so absent entries are skipped.
    /// </summary>
    protected override void CleanUpStateSettings()
    {
      if (this.VContext.Session != null)
      {
        if (this.VContext.Session[SessionApplTypeKey] != null)
        {
          this.VContext.Session.Remove(SessionApplTypeKey);
        }

        if (this.VContext.Session[SessionApplStatusCode] != null)
        {
          this.VContext.Session.Remove(SessionApplStatusCode);
        }
      }

      base.CleanUpStateSettings();
      
      this.ClearStateValue("RestrictResults");
      this.ClearStateValue("MustHaveApplicationType");
      this.ClearStateValue("ProcessStateKey");
    }

    protected override Result LoadGridData(DataTablePager table, GridState gridState)
    {
      Result result = Result.Success;

      // Access pruning runs before MustHaveApplicationType may empty the table, and both run
      // before the base loads the grid.
      if (RestrictResults)
      {
        result += RemoveTypesWithoutAccess(ref table);
      }

      if (MustHaveApplicationType)
      {
        int useAppTypeKey = (int)this.VContext.Session[SessionApplTypeKey] ; 

        // For example, with a stored key of 1 and MustHaveApplicationType set, the grid shows no
        // rows at all.
        if (useAppTypeKey <= 1)              // go and clear out all of the rows
        {
          table.Rows.Clear();
        }
      }

      result += base.LoadGridData(table, gridState);

      return result;
    }

    /// <summary>
    /// This runs only when an ApplicationType component is created, a key is in session and an
    /// inspection is stored. The type is loaded by that key to get its name for the access path.
    /// </summary>
    private Result RemoveTypesWithoutAccess(ref DataTablePager table)
    {
      Result result = Result.Success;

      System.Collections.ArrayList removeMe = new System.Collections.ArrayList();

      IApplicationType oApplicationType = (IApplicationType)NewComponent("Welririx.CDR.Use.ApplicationType");
      if((oApplicationType != null) && (this.VContext.Session[SessionApplTypeKey] != null))
      {
        IInspection oInspection = (IInspection)CompList.GetByID(m_Inspection);
        if(oInspection != null)
        {
          int key = (int)(this.VContext.Session[SessionApplTypeKey]);
          oApplicationType.ApplicationTypeKey = key;
          oApplicationType.LoadByKey();

          string applicationType = oApplicationType.ApplicationType;

          foreach (DataRow dr in table.Rows)
          {
            // build up the paramters to match the access rights... AND STATUS..
            string inspType = (string)dr["INSPTYPE"];

            // The type path uses the application type name and the row's INSPTYPE. The status path
            // uses the status code of the stored inspection's use application.
            string[] typeFunction = new string[] {"CDR", "Use", "Application Types", applicationType, m_Inspection, inspType, "Create Inspection", "Create Inspection"};
            string[] statusFunction = new string[] { "CDR", "Use", "Status Codes", m_Inspection, "Create Inspection", "Create", "Status", oInspection.UseApplication.UseApplicationStatus.Code };

            bool bHasTypeAccess = CurrentUser.HasAccess(typeFunction);
            bool bHasStatusAccess = CurrentUser.HasAccess(statusFunction);

            // A row is dropped only when both checks fail, so either kind of access keeps it. For
            // example, type access without status access keeps the row.
            if (!bHasTypeAccess && !bHasStatusAccess)
            {
              // access rights don't exist, mark for removal
              removeMe.Add(dr);  
            }
          }

          // clear out the rows
          foreach (DataRow dr in removeMe)
          {
            table.Rows.Remove(dr);
          }
        }
      }

      return result;   
    }
  }
}
