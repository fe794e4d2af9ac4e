/*
 * Drives a popup for finding, selecting and deleting inspection result codes. SetDefaultValues
 * registers a search component, a result list and a filter-group list in CompList. InitView copies
 * the caller's code and description into the search component, may narrow the filter groups to the
 * caller's inspection type, and opens the modal page. InitialLoad and OnInspectionResultSearch
 * then hand the search component to LoadFilterCode, which fills the result list through
 * filter-group links or straight from the result table. DeleteGridRows lets a delete through only
 * when no inspection uses any deleted code, and two formula buttons write a child popup's chosen
 * key into the grid row.
 */
namespace Welririx.CDR.Use 
{
  using System;
  using System.Collections;
  using System.Web;
  using Welririx.Core;
  using Welririx.Core.Data;
  using Welririx.Core.Business;
  using Welririx.UI.Web.Controls;
  using Welririx.UI.Web.Events;

  public class UseInspectionResultCodePopupApplet : Welririx.UI.Web.ChildVisualApplet
  {
    /// <summary>
    /// Shown by DeleteGridRows when OnInspectionResultDelete finds an inspection that still carries
    /// one of the deleted codes.
    /// </summary>
    private const string CODEINUSE = "The result code cannot be deleted because it is currently in use.";
    /// <summary>
    /// CompList ID of the filter groups that LoadFilterCode narrows by. An empty collection there
    /// makes LoadFilterCode search the whole result table instead.
    /// </summary>
    private const string filterGroup = "FilterGroupCollection";

    protected override string PageUrl
    {
      // Both InitView overloads open this page, at different widths.
      get { return PagePath + "/UseInspectionResultCodePopup.aspx"; }
    }

    /// <summary>
    /// Prefixing with the instance id gives each applet instance its own session slot for the
    /// source id stored before a formula popup opens.
    /// </summary>
    protected string SessionPopupSource
    {
      get { return VContext.InstanceId + "_SOURCE"; }
    }

    /// <summary>
    /// Runs the usage check before anything is removed. Only a successful check with no data found
    /// lets the base class delete the rows; any other outcome leaves the rows in place.
    /// </summary>
    protected override Result DeleteGridRows(GridState gs)
    {
      Result r = Result.Success;

      r = OnInspectionResultDelete();
      if (r.IsSuccess && r.IsNoDataFound)        
      {
        r = base.DeleteGridRows(gs);
        // The result list is reloaded after the delete so it no longer holds the removed codes,
        // and that load's result is added to r.
        IInspectionResultCollection iCol = (IInspectionResultCollection)CompList.GetByID("InspectionResults");

        if (iCol != null)
        {
          r += iCol.Load();
        }
      }
      else
      {
        // The grid is refreshed and the user is told the code is in use, and nothing is deleted.
        gs.Refresh(true);
        OpenMessageBox(CODEINUSE);
      }

      return r;
    }

    /// <summary>
    /// Registers the three components under the IDs that InitView, InitialLoad, LoadFilterCode and
    /// DeleteGridRows look up with GetByID.
    /// </summary>
    protected override Result SetDefaultValues()
    {
      Result r = base.SetDefaultValues();
      if (r.IsSuccess)
      {
        CompList.Add("Welririx.CDR.Use.InspectionResult", "InspectionResult");
        CompList.Add("Welririx.CDR.Use.InspectionResultCollection", "InspectionResults");
        CompList.Add("Welririx.CDR.Use.FilterGroupCollection", filterGroup);
      }
      return r;
    }

    public Result OnNavSelect()
    {
      GridState gs = (GridState)GetControlValue("gInspResult");
      // Passes the grid state back to whoever opened the modal view.
      return CloseModalView(gs);
    }

    protected override Result InitialLoad()
    {
      Result r = Result.Success;
      // The base load runs first, and its result is combined with the filtered load below.
      r += base.InitialLoad();

      // This is the search component that InitView filled with the caller's code and description.
      IInspectionResult insRes = (IInspectionResult)CompList.GetByID("InspectionResult");

      r += LoadFilterCode(insRes);

      return r;
    }

    public Result InitView(IInspectionResult oInspRes)
    {
      Result r = Result.Success;
      // IsClean is set before the modal opens.
      IsClean = true;

      if (r.IsSuccess)
      {
        IInspectionResult insRes = (IInspectionResult)CompList.GetByID("InspectionResult");
        insRes.Code = oInspRes.Code;
        insRes.Description = oInspRes.Description;
        // This overload does not touch the filter groups, so LoadFilterCode uses whatever the
        // filter-group collection already holds.
        r = OpenModalWindow(PageUrl, 600, 536, "Result Code Popup");
      }
      return r;
    }

    /// <summary>
    /// Builds the filter groups from the inspections' types before opening an 800-wide modal.
    /// Example: types 5, 5 and 7 give two distinct types, so the type list is cleared and every
    /// code is shown. Type 5 alone gives the INSP_RESULT groups linked to type 5, unless it has
    /// none or one of its groups sets ShowAllCode.
    /// </summary>
    public Result InitView(IInspectionResult oInspRes, IInspectionCollection objInspections)
    {
      Result r = Result.Success;
      IsClean = true;
      int iITypeKey = 0;
      bool bCanLoad = false;
      bool showAllCode = false;
      if (r.IsSuccess)
      {
        IInspectionResult insRes = (IInspectionResult)CompList.GetByID("InspectionResult");
        insRes.Code = oInspRes.Code;
        insRes.Description = oInspRes.Description;

        IFilterGroupCollection coll = (IFilterGroupCollection)CompList.GetByID(filterGroup);
        IInspectionTypeCollection iTCol = (IInspectionTypeCollection)NewComponent("Welririx.CDR.Use.InspectionTypeCollection", CurrentUser.UserInfo);
        if ((coll != null) && (iTCol != null))
        {
          // load all inspection types
          foreach (IInspection iInsp in objInspections)
          {
            iITypeKey = iInsp.InspectionType.InspectionTypeKey;
            // Type keys of 0 or 1 are never collected.
            if (iITypeKey > 1)
            {
              IInspectionType it = null;
              // FindByKey keeps the type list free of duplicates.
              iTCol.FindByKey(iITypeKey, ref it);
              if (it == null)
              {
                iTCol.Add(iInsp.InspectionType);
              }
            }
            // Inspections of more than one distinct type cannot be narrowed to one type's groups,
            // so the list is emptied and no groups are collected.
            if (iTCol.Count > 1)
            {
              iTCol.Clear();
              break;
            }

          }

          // Cleared before filling so groups from an earlier call do not carry over.
          coll.Clear();
          foreach (IInspectionType itCurr in iTCol)
          {
            DBOperativeCollection opCol = new DBOperativeCollection();
            IFilterGroupCollection fgColl = (IFilterGroupCollection)NewComponent("Welririx.CDR.Use.FilterGroupCollection", CurrentUser.UserInfo);
            if ((coll != null) && (fgColl != null))
            {
              opCol.Add(new IDOperativeByCommonID("CDR.Use", "FilterGroup.GroupType", ComparisonOperator.Equals, CDRFilterCodeGroupType.INSP_RESULT));
              // Loads only groups of the inspection-result group type that are linked to the
              // current inspection type.
              opCol.Add(new IDOperativeByCommonID("CDR.Use", "FilterGroup.InspectionTypeLinks.InspectionType", ComparisonOperator.Equals, itCurr.InspectionTypeKey));
              r += fgColl.Load(opCol);
              // A type with no linked groups stops the whole loop and later empties the
              // collection, so all codes are shown.
              if (fgColl.Count == 0)
              {
                bCanLoad = true;
                break;
              }
              foreach (IFilterGroup fgCurr in fgColl)
              {
                // A group with ShowAllCode ends collecting, and the collection is cleared below
                // even if other groups were already added.
                if (fgCurr.ShowAllCode)
                {
                  showAllCode = true;
                  break;
                }

                IFilterGroup iFilterGrp = null;
                // A group linked to several types is added only once.
                coll.FindByKey(fgCurr.FilterGroupKey, ref iFilterGrp);
                if (iFilterGrp == null)
                {
                  r += coll.Add(fgCurr);
                }
              }
              if (showAllCode)
              {
                break;
              }
            }
          }

          // Leaving the collection empty sends LoadFilterCode down its unfiltered branch.
          if (showAllCode || bCanLoad)
          {
            r += coll.Clear();
          }

        }

        r = OpenModalWindow(PageUrl, 800, 536, "Result Code Popup");
      }
      return r;
    }

    public Result OnAddConditionFormula()
    {
      Result r = Result.Success;

      string func = (string)GetControlValue("gInspResult!ResultAction");

      // A condition formula cannot be added when the row's Result Action is
      // ReInspectionIsRequired.
      if (func != "ReInspectionIsRequired")
      {
        // The source id is stored under this instance's session key before the child popup opens.
        VContext.Session[SessionPopupSource] = VContext.SourceID;

        string resultCode = GetControlValue("gInspResult!Code").ToString();

        // ConditionFormulaPopupClosed receives the child popup's grid state when the popup closes.
        r = CallChildApplet("Welririx.CDR.Use.UseReInspectionFrmlaPopupApplet", new EventDelegate(ConditionFormulaPopupClosed), new object[] { true, "Welririx.CDR.Use.UseApplication", 
    "ReInspectionFormula", -1, "Formula Popup", 0, 0, 0 });
      }
      else
      {
        OpenMessageBox("Cannot add a ReInspection Condition Formula if the Result Action is set to ReInspectionIsRequired");
      }

      return r;
    }

    public Result ConditionFormulaPopupClosed(params object[] val)
    {
      Result r = Result.Success;
      GridState gInsp = (GridState)GetControlValueContaining("gInspResult");

      if ((val != null) && (gInsp != null))
      {
        // val[0] must be the popup's GridState with a numeric selected key. A non-numeric key
        // makes int.Parse throw.
        int iFormulaKey = int.Parse(((GridState)val[0]).SelectedKey.ToString());

        // Keys of 0 or 1 leave the row unchanged.
        if (iFormulaKey > 1)
        {
          string func = GetControlValue("gInspResult!Code").ToString();

          // save data
          SetControlValue("gInspResult!AddReInspectionFormula.HandlerDisplayName", ((GridState)val[0]).SelectedRows[0].Cells[0].Value.ToString());
          // The condition formula key goes into column 8 of the row being edited, and the schedule
          // formula key into column 9.
          gInsp.SetCellValue("_EDITOR_RECORD_", gInsp.Columns[8], iFormulaKey);
          // With PostData off, the grid does not post its data for this command.
          gInsp.GridCommand.PostData = false;
        }
      }

      return r;
    }

    public Result OnAddScheduleFormula()
    {
      Result r = Result.Success;
      VContext.Session[SessionPopupSource] = VContext.SourceID;

      // Same child popup as the condition formula, with "ReInspectionScheduleDate" in place of
      // "ReInspectionFormula" and ScheduleFormulaPopupClosed as the callback.
      r = CallChildApplet("Welririx.CDR.Use.UseReInspectionFrmlaPopupApplet", new EventDelegate(ScheduleFormulaPopupClosed), new object[] { true, "Welririx.CDR.Use.UseApplication", 
    "ReInspectionScheduleDate", -1, "Formula Popup", 0, 0, 0 });

      return r;
    }

    public Result ScheduleFormulaPopupClosed(params object[] val)
    {
      Result r = Result.Success;
      GridState gInsp = (GridState)GetControlValueContaining("gInspResult");

      if ((val != null) && (gInsp != null))
      {
        // The same key parsing and "> 1" rule as ConditionFormulaPopupClosed apply here.
        int iFormulaKey = int.Parse(((GridState)val[0]).SelectedKey.ToString());

        if (iFormulaKey > 1)
        {
          SetControlValue("gInspResult!InspScheduleDateFormula.HandlerDisplayName", ((GridState)val[0]).SelectedRows[0].Cells[0].Value.ToString());
          gInsp.SetCellValue("_EDITOR_RECORD_", gInsp.Columns[9], iFormulaKey);
          gInsp.GridCommand.PostData = false;
        }
      }

      return r;
    }

    public Result OnClearSearchCriteria()
    {
      Result r = Result.Success;
      // Matching keys are gathered first, so that no value is written while the enumerator over
      // the same collection is still in use.
      IDictionaryEnumerator DictEnum = VContext.ControlValues.GetEnumerator();
      ArrayList iList = new ArrayList();
      while (DictEnum.MoveNext())
      {
        // Matching by suffix catches the code and description edit boxes under whatever prefix
        // decorates their names.
        if (DictEnum.Key.ToString().EndsWith("ebResultCode") || DictEnum.Key.ToString().EndsWith("ebCodeDesc")) 
        {
          iList.Add(DictEnum.Key.ToString());
        }
      }
      foreach (Object key in iList)
      {
        if (((String)key).Length > 0)
        {
          r = SetControlValue((string)key, "");
        }
        // Stops at the first failed write and returns its result.
        if (!r.IsSuccess)
        {
          break;
        }
      }

      return r;
    }

    public Result OnInspectionResultSearch()
    {
      Result r = Result.Success;
      IInspectionResult objInsResult = (IInspectionResult)CompList.GetByID("InspectionResult");
      if (objInsResult != null)
      {
        r = LoadFilterCode(objInsResult);
      }
      return r;
    }

    public Result OnInspectionResultSelect()
    {
      Result r = Result.Success;
      string objGrid = "gInspResult";

      if (objGrid != null)
      {
        GridState gsInspResult = GetControlValue(objGrid) as GridState;

        // Closes the modal only when a row is selected; otherwise the popup stays open.
        if (gsInspResult != null && gsInspResult.SelectedRows.Count > 0)
        {
          CloseModalView(gsInspResult);
        }
      }
      return r;
    }

    public void OnInspectionResultClose()
    {
      CloseModalView();
    }

    /// <summary>
    /// Rebuilds the result list from the search component. If the filter-group collection has
    /// entries, codes come through group links, narrowed to those groups' names. Otherwise they
    /// come straight from the result table, sorted by code. Both paths add Like conditions for a
    /// non-blank code and description, and by default limit results to those currently in effect.
    /// </summary>
    private Result LoadFilterCode(IInspectionResult objInsResult)
    {
      Result r = Result.Success;
      IInspectionResultCollection objCol = (IInspectionResultCollection)CompList.GetByID("InspectionResults");
      IFilterGroupCollection coll = (IFilterGroupCollection)CompList.GetByID(filterGroup);
      DBOperativeCollection whHead = new DBOperativeCollection();

      if (r.IsSuccess && (coll != null) && (objCol != null) && r.IsSuccess)
      {
        // Emptied first so each search shows only its own hits.
        objCol.Clear();

        GridState ui = (GridState)GetControlValueContaining("gInspResult");

        if (coll.Count > 0)
        {
          String linkName = "InspectionResultGroupLink";
          String refName = "InspectionResult";
          if (objCol != null)
          {
            DBOperativeCollection childWhere = new DBOperativeCollection();
            IInspectionResultGroupLinkCollection inspectionResultGroupLink = (IInspectionResultGroupLinkCollection)NewComponent("Welririx.CDR.Use.InspectionResultGroupLinkCollection", CurrentUser);
            foreach (IFilterGroup filtGroup in coll)
            {
              // One condition per group name; the nest below joins them with Concatinator.OR and
              // attaches the nest with Concatinator.AND.
              childWhere.Add(new IDOperativeByCommonID("CDR.Use", linkName + ".FilterGroup.Name", ComparisonOperator.Equals, filtGroup.Name));
            }

            whHead.Add(new IDOpNestCollection(childWhere, Concatinator.OR, Concatinator.AND));
            // A single space counts as blank, just like an empty code, and adds no condition.
            if (objInsResult != null && objInsResult.Code.Length > 0 && !(String.Compare(objInsResult.Code, " ") == 0))
            {
              whHead.Add(new IDOperativeByCommonID("CDR.Use", linkName + "." + refName + ".Code", ComparisonOperator.Like, objInsResult.Code));
            }
            if (objInsResult != null && objInsResult.Description != null && objInsResult.Description.Length > 0 && !(String.Compare(objInsResult.Description, " ") == 0))
            {
              whHead.Add(new IDOperativeByCommonID("CDR.Use", linkName + "." + refName + ".Description", ComparisonOperator.Like, objInsResult.Description));
            }

            string cbEffectiveOnly = GetDecoratedName("ckEffectiveOnly");
            // When the checkbox's decorated name is not found, the effective-date filter is still
            // applied.
            if (cbEffectiveOnly == null || (Boolean)GetControlValue(cbEffectiveOnly))
            {
              DBOperativeCollection childCol = new DBOperativeCollection();
              // A code passes when EffectiveDate is null or on or before today, and ExpireDate is
              // null or after today. Example: ExpireDate equal to today fails, because the
              // comparison is strictly greater.
              childCol.Add(new IDOperativeByCommonID("CDR.Use", linkName + "." + refName + ".EffectiveDate", ComparisonOperator.IsNull, "null"));
              childCol.Add(new IDOperativeByCommonID("CDR.Use", linkName + "." + refName + ".EffectiveDate", ComparisonOperator.LessThanOrEqual, ServerApplication.GetDateToday()));
              whHead.Add(new IDOpNestCollection(childCol, Concatinator.OR, Concatinator.AND));
              DBOperativeCollection childCol2 = new DBOperativeCollection();
              childCol2.Add(new IDOperativeByCommonID("CDR.Use", linkName + "." + refName + ".ExpireDate", ComparisonOperator.IsNull, "null"));
              childCol2.Add(new IDOperativeByCommonID("CDR.Use", linkName + "." + refName + ".ExpireDate", ComparisonOperator.GreaterThan, ServerApplication.GetDateToday()));
              whHead.Add(new IDOpNestCollection(childCol2, Concatinator.OR, Concatinator.AND));
            }
            // In this path, r holds the link load's result, and each later load or add in the loop
            // overwrites it.
            r = inspectionResultGroupLink.Load(whHead);
            foreach (IInspectionResultGroupLink link in inspectionResultGroupLink)
            {
              // Construct an inspection result instance
              IInspectionResult iInspResult = (IInspectionResult)NewComponent("Welririx.CDR.Use.InspectionResult", CurrentUser);
              iInspResult.Code = link.InspectionResult.Code;
              // Each linked result is reloaded on its own by its code.
              r = iInspResult.LoadByKey();
              if (r.IsSuccess && !r.IsNoDataFound)
              {
                IInspectionResult insResultCode = null;
                // A code linked through several groups is added only once.
                objCol.FindByKey(iInspResult.Code, ref insResultCode);
                if (insResultCode == null)
                {
                  r = objCol.Add(iInspResult);
                }
              }
            }
          }
        }
        else
        {
          // Unfiltered path: the whole result table, queried directly.
          DBOperativeCollection objDBRules = new DBOperativeCollection();

          objDBRules.Add(new IDOperative("CDR.Use", "USEINSPRESULT"));
          if (objInsResult != null && objInsResult.Code.Length > 0 && !(String.Compare(objInsResult.Code, " ") == 0))
          {
            whHead.Add(new IDOperativeByCommonID("CDR.Use", "InspectionResult.Code", ComparisonOperator.Like, objInsResult.Code));
          }
          if (objInsResult != null && objInsResult.Description != null && objInsResult.Description.Length > 0 && !(String.Compare(objInsResult.Description, " ") == 0))
          {
            whHead.Add(new IDOperativeByCommonID("CDR.Use", "InspectionResult.Description", ComparisonOperator.Like, objInsResult.Description));
          }

          string ckEffectiveOnly = GetDecoratedName("ckEffectiveOnly");
          if (ckEffectiveOnly == null || (Boolean)GetControlValue(ckEffectiveOnly))
          {
            DBOperativeCollection childCol = new DBOperativeCollection();
            childCol.Add(new IDOperativeByCommonID("CDR.Use", "InspectionResult.EffectiveDate", ComparisonOperator.IsNull, "null"));
            // This path compares against GetDateNow, while the link path uses GetDateToday.
            childCol.Add(new IDOperativeByCommonID("CDR.Use", "InspectionResult.EffectiveDate", ComparisonOperator.LessThanOrEqual, ServerApplication.GetDateNow()));
            whHead.Add(new IDOpNestCollection(childCol, Concatinator.OR, Concatinator.AND));
            DBOperativeCollection childCol2 = new DBOperativeCollection();
            childCol2.Add(new IDOperativeByCommonID("CDR.Use", "InspectionResult.ExpireDate", ComparisonOperator.IsNull, "null"));
            childCol2.Add(new IDOperativeByCommonID("CDR.Use", "InspectionResult.ExpireDate", ComparisonOperator.GreaterThan, ServerApplication.GetDateNow()));
            whHead.Add(new IDOpNestCollection(childCol2, Concatinator.OR, Concatinator.AND));
          }

          DBOperativeCollection orderByCol = new DBOperativeCollection();
          orderByCol.Add(new IDOperativeByCommonID("CDR.Use", "InspectionResult.Code"));

          // Loads rows from the USEINSPRESULT source with the conditions and the code ordering in
          // one call.
          r = objCol.Load(objDBRules, whHead, orderByCol);
        }
        if (ui != null)
        {
          // The grid is redrawn from the reloaded list.
          ui.Refresh(true);
        }
      }

      return r;
    }

    /// <summary>
    /// Loads the inspections whose result equals a deleted key, key by key, and stops at the first
    /// code in use.
    /// </summary>
    public Result OnInspectionResultDelete()
    {

      Result r = Result.Success;
      GridState gsInspResult = (GridState)GetControlValueContaining("gInspResult");
      // This warning reaches DeleteGridRows, which then shows the in-use message instead of
      // deleting.
      if (gsInspResult == null || gsInspResult.DeletedKeys.Count == 0)
      {
        return new Result((int)PresentationError.IDS_ERR_NO_GRID_IN_COLLECTION, ResultSeverity.Warning, "Could not find grid or grids deleted keys in control list");
      }

      foreach (String rCode in gsInspResult.DeletedKeys)
      if (rCode != null && rCode.Length > 0
      && rCode.CompareTo(" ") != 0)
      {
        IInspectionCollection insps = (IInspectionCollection)NewComponent("Welririx.CDR.Use.InspectionCollection");
        if (insps != null)
        {
          DBOperativeCollection whHead = new DBOperativeCollection();
          DBOperativeCollection whBody = new DBOperativeCollection();
          if ((whHead != null) && (whBody != null))
          {

            whHead.Add(new IDOperative("CDR.Use", "USEINSP"));
            // Single quotes in the code are doubled, so O'K is matched as 'O''K'.
            whBody.Add(new IDOpFreeForm(" USEINSP.RESULT = '" + rCode.Replace("'", "''") + "'"));
            r = insps.Load(whHead, whBody);
            // A successful load with rows means an inspection uses this code, and that result
            // makes DeleteGridRows refuse the delete.
            if (r.IsSuccess && !r.IsNoDataFound)
            {
              return r;
            }
          }
        }
      }

      // Here r is the result of the last key's load, or Success when every key was blank.
      return r;
    }
  }

  
}
