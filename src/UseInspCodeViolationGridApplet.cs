/*
 * Shows an inspection's code violations in a grid and routes add, change, type-popup and
 * status-update actions to child applets. The inspection component is registered in CompList under
 * the ID "Inspection" and loaded when an int key greater than 1 arrives through InitView or
 * InitViewEx. Grid client IDs collected in InitViewEx and InitialLoad go into a list that is saved
 * to and restored from session state, and GetGridID searches that list by suffix. Child applets
 * get callbacks (LoadCode, UpdateCodeViolationStatus, PopupClosed) that reload the inspection or
 * its violations and refresh the grid after the child returns. Add, edit, delete and view rights
 * on the grid come from the parent delegate's access properties and the application's status code,
 * and are set both at initial load and when the primary component is loaded.
 */
using System;
using System.Collections;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.Business;
using static Welririx.Core.ServerApplication;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.Use
{
	/// <summary>
	/// Container applet backing UseInspCodeViolationGrid.ascx; every method here reaches the
	/// inspection through CompList.GetByID(m_UseInsp).
	/// </summary>
	public class UseInspCodeViolationGridApplet : ContainedVisualApplet
	{ 
		#region Public Contants/Enumrations
        /// <summary>
        /// Error codes for Result objects built here: RefreshComplist passes NULLComplist, and
        /// DisplayMessage passes FAILEDOperation or UNABLEToReadResource.
        /// </summary>
        public struct ResultCodesApplet
        {
            public static long NOTBEGINTransaction = 0x0000;
            public static long FAILEDOperation = 0x0001;
            public static long UNABLEToReadResource = 0x0002;
            public static long NULLComplist = 0x0003;
        }
		#endregion Public Constants

        /// <summary>
        /// CompList ID of the inspection component; it is also passed to the code violation type
        /// popup as an argument.
        /// </summary>
        private const string m_UseInsp = "Inspection";
        /// <summary>
        /// Passed as the first argument to the violation child applet on add, and compared in
        /// GetGridCellData to pick added rows over updated rows.
        /// </summary>
        private const int m_nActionAdd = 1;
        private const int m_nActionUpd = 2;
        /// <summary>
        /// Session state key under which m_GridNamesList is saved, restored and cleared.
        /// </summary>
        private const string m_GridNames = "GridNames";
        /// <summary>
        /// Client IDs of grids found in the container, searched by suffix in GetGridID. It can be
        /// null after RetrieveStateSettings, so each Add checks for null first.
        /// </summary>
        ArrayList m_GridNamesList;

		#region Protected Properies
		/// <summary>
		/// The .ascx control this applet renders, resolved under the applet's page path.
		/// </summary>
		protected override string PageUrl { get { return this.PagePath + "/UseInspCodeViolationGrid.ascx"; } }
        protected string SessionPopupSource
        {
            // Prefixing with the instance ID keeps the popup source of one applet instance apart
            // from that of another instance in the same session.
            get { return VContext.InstanceId + "_SOURCE"; }
        }

		#endregion

		#region Protected Methods
		/// <summary>
		/// Creates an empty grid-name list whatever the base result, but registers the inspection
		/// component only when the base defaults succeeded.
		/// </summary>
		protected override Result SetDefaultValues()
		{
			Result res = base.SetDefaultValues();

            m_GridNamesList = new ArrayList();
            
			if (res.IsSuccess)
			    CompList.Add("Welririx.CDR.Use.Inspection", m_UseInsp);

			return res;
		}

        // Clean up the session state values
        protected override void CleanUpStateSettings()
        {
            // Base cleanup runs first, then this applet's own session entry is removed.
            base.CleanUpStateSettings();

            ClearStateValue(m_GridNames);
        }

        // Load this applet with the session state values
        protected override Result RetrieveStateSettings()
        {
            Result result = base.RetrieveStateSettings();

            // The restored list replaces the one made in SetDefaultValues; if nothing was saved
            // under the key, the field becomes null and later additions are skipped.
            m_GridNamesList = (ArrayList)GetStateValue(m_GridNames);

            return result;
        }

        // Save this applet's state values
        protected override void SaveStateSettings(bool final)
        {
            base.SaveStateSettings(final);

            // Saves the list every time, whether or not this is the final save.
            SaveStateValue(m_GridNames, m_GridNamesList);
        }

        /// <summary>
        /// Called with the inspection key; a non-int key, a null key or one of 1 or less leaves the
        /// inspection as the base call left it.
        /// </summary>
        public override Result InitView(object key)
        {
			Result res = Result.Success;
						
			res = base.InitView(key);

            // Keys of 1 or less are not loaded, so the inspection stays cleared. This path sets
            // the key on the inspection, as InitViewEx does, and on the violation collection.
            if (res.IsSuccess && key != null && key is int && (int)key > 1)
            {
                IInspection insp = (IInspection)CompList.GetByID(m_UseInsp);
                // Clearing first drops data from any earlier inspection before the new key is set
                // and loaded.
                insp.Clear();
                insp.InspectionKey = (int)key;
                insp.InspectionCodeViolations.Inspection = (int)key;
                res = insp.LoadByKey();
            }

			return res;
        }

        #region Container Initialize View
        /// <summary>
        /// Collects the client ID of each Grid that is a grandchild of the container (a child of
        /// one of its direct children); grids nested deeper are not recorded. It then loads the
        /// inspection under the same key rule as InitView.
        /// </summary>
        public override Result InitViewEx(object key, UserControlContainer ucc)
        {
            Result result = Result.Success;

            result = base.InitViewEx(key, ucc);

            if (result.IsSuccess)
            {
                if (ucc.Controls.Count > 0)
                {
                    foreach (Control ctrl in ucc.Controls)
                    {
                        foreach (Control childControl in ctrl.Controls)
                        {
                            if (childControl != null)
                            {
                                Grid grid = childControl as Grid;

                                // Grids with an empty ClientID are skipped so GetGridID never
                                // matches an empty entry.
                                if (grid != null && m_GridNamesList != null && grid.ClientID.Length > 0)
                                {
                                    m_GridNamesList.Add(grid.ClientID);
                                }
                            }
                        }
                    }
                }

                // For example, key 5 as an int loads inspection 5, while key 1 or the string "5"
                // loads nothing.
                if (key != null && key is int && (int)key > 1)
                {
                    IInspection insp = (IInspection)CompList.GetByID(m_UseInsp);
                    insp.Clear();
                    insp.InspectionKey = (int)key;
                    result = insp.LoadByKey();
                }
            }
                        
            return result;
        }
        #endregion Container Initialize View

        // Perform the initial loading applet
        protected override Result InitialLoad()
        {
            // Results are combined with +=, so a failure from SetAccessIdsFromInspType is added to
            // the base result instead of replacing it.
            Result nRes = base.InitialLoad();

            object applet = ParentDelegate.AppletID;

            // Looks the grid up by its undecorated ID; if it is not found, no rights are set and
            // no client ID is recorded.
            Grid gCodeViol = (Grid)FindControl("gInspCodeViols");
            if (gCodeViol != null)
            {
                nRes += SetAccessIdsFromInspType();

                if (m_GridNamesList != null && gCodeViol.ClientID.Length > 0)
                {
                    m_GridNamesList.Add(gCodeViol.ClientID);
                }
            }            

            return nRes;
        }

		/// <summary>
		/// No checks of its own; validation is left to the base applet.
		/// </summary>
		public override Result OnValidate()
		{
            return base.OnValidate();
        }
        #endregion Protected Methods

		#region Public Methods
        /// <summary>
        /// This method is triggered when the Add button must be clicked.
        /// </summary>
        /// <returns></returns>
        public Result OnCodeViolationAdd()
        {
            // Stays Success if the inspection is missing or if the call throws; a thrown exception
            // is shown in an error box and not returned.
            Result rs = Result.Success;

            try
            {
                IInspection objIns = (IInspection)CompList.GetByID(m_UseInsp);
                if (objIns != null)
                {
                    // The child receives the add flag, the current inspection key and the mode
                    // text, and LoadCode runs when it closes.
                    rs = CallChildApplet("Welririx.CDR.Use.UseInspCodeViolationApplet", new EventDelegate(LoadCode),
                        new Object[] {m_nActionAdd, objIns.InspectionKey, "Add" });
                }
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }

            return rs;
        }

        /// <summary>
        /// This method is triggered when a code violation must be edited.
        /// </summary>
        /// <param name="key">Description of key</param>
        /// <returns></returns>
        public Result OnCodeViolationChange(object key)
        {
            // Same flow as OnCodeViolationAdd, but the violation key takes the place of the action
            // flag so the child opens that row for update.
            Result rs = Result.Success;

            try
            {
                IInspection objIns = (IInspection)CompList.GetByID(m_UseInsp);
                if (objIns != null)
                {
                    rs = CallChildApplet("Welririx.CDR.Use.UseInspCodeViolationApplet", new EventDelegate(LoadCode), new Object[] { key, objIns.InspectionKey, "Update"});
                }
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }

            return rs;
        }

        /// <summary>
        /// Callback from the violation child applet. keys[0] must be a Boolean; true reloads the
        /// inspection's violation collection and then redraws the grid, and false leaves both
        /// alone.
        /// </summary>
        public Result LoadCode(params object[] keys)
        {
            Result rs = Result.Success;

            if ((Boolean)keys[0])
            {
                // Finds the grid state by a partial name, since the stored control name carries a
                // prefix.
                GridState csGrid = (GridState)GetControlValueContaining("gInspCodeViols");
                if (csGrid != null)
                {
                    IInspection isnObjIns = (IInspection)CompList.GetByID(m_UseInsp);
                    isnObjIns.InspectionCodeViolations.Load();
                    
                    csGrid.Refresh(true);
                }
            }

            return rs;
        }

        /// <summary>
        /// Opens the code violation type popup for the current inspection's type. The requesting
        /// control's ID is saved in session so PopupClosed knows which control to fill.
        /// </summary>
        public Result UseCVTypePopup()
        {
            Result rs = Result.Success;

            IInspection objIns = (IInspection) CompList.GetByID(m_UseInsp);

            if(objIns != null)
            {
                VContext.Session[SessionPopupSource] = VContext.SourceID;

                // Arguments are a true flag, the component ID and the inspection type key, which
                // lets the popup filter by type.
                rs = CallChildApplet("Welririx.CDR.Use.UseCodeViolationTypePopupApplet", new EventDelegate(PopupClosed),
                                     new object[] {true, m_UseInsp, objIns.InspectionType.InspectionTypeKey});

            }
            else
            {
                // Without the component, nothing is stored in session and the message box is shown
                // instead.
                OpenMessageBox("Unable to load Inspection component.");
            }
            

            return rs;
        }

        /// <summary>
        /// Callback from the type popup. It acts only when the first argument is a GridState and a
        /// source control was saved, and it removes the session entry so a later close cannot reuse
        /// it.
        /// </summary>
        public Result PopupClosed(params object[] info)
        {
            if (info != null && info.Length > 0 && info[0] is GridState && VContext.Session[SessionPopupSource] != null)
            {
                string controlID = (string)VContext.Session[SessionPopupSource];
                VContext.Session.Remove(SessionPopupSource);

                GridState grdPopup = info[0] as GridState;

                // With nothing selected, the source control keeps its value and Success is
                // returned.
                if (grdPopup.SelectedKey != null)
                    return SetControlValue(controlID, Converter.CastToString(grdPopup.SelectedKey));
            }
            
            return Result.Success;
        }
        /// <summary>
        /// Opens the status update child applet only when at least one violation row is selected;
        /// otherwise it attaches a localized validation message to the grid.
        /// </summary>
        public Result OnClickUpdateStatus()
        {
            Result res = Result.Success;

            //Check if the user has selected the rows else show the error box.
            GridState gsCodeViolationState = this.GetControlValue(GetDecoratedName("gInspCodeViols")) as GridState;
            if (gsCodeViolationState != null && gsCodeViolationState.SelectedRows.Count > 0)
            {
                res = CallChildApplet("Welririx.CDR.Use.UseUpdateCodeViolationStatusApplet", new EventDelegate(UpdateCodeViolationStatus), new object[0]);
            }
            else
            {
                res += DisplayMessage("GridEntryMustBeSelected", GetDecoratedName("gInspCodeViols"));
            }

            return res;
        }

        /// <summary>
        /// Callback from the status update child. obj[0] is the status code, obj[1] the effective
        /// date (a DateTime) and obj[2] the comment. Each selected violation is loaded fresh,
        /// changed, added to a new collection and saved in one bulk update, and the grid is then
        /// refreshed.
        /// </summary>
        public Result UpdateCodeViolationStatus(params object[] obj)
        {
            Result res = Result.Success;
            if (obj != null && obj.Length > 0)
            {
                GridState gsCodeViolationState = this.GetControlValue(GetDecoratedName("gInspCodeViols")) as GridState;
                if (gsCodeViolationState != null && gsCodeViolationState.SelectedRows.Count > 0)
                {
                    GridState.GridRowCollection selectedRows = gsCodeViolationState.SelectedRows;                    
                    
                    // Stores the comment.                        
                    String comments = NullDefault.StringDefault;                                       

                    // Create a Inspection Code Violation collection that will be used to update these rows.
                    IInspectionCodeViolationCollection csnCodeVio = (IInspectionCodeViolationCollection)NewComponent(
                        "Welririx.CDR.Use.InspectionCodeViolationCollection", CurrentUser);


                    // if null then return nothing.
                    if (csnCodeVio != null)
                    {                        
                            // For each row in the selected Violation Code row add the violation to the collection
                            // then update it.
                            foreach (GridState.GridRow row in selectedRows)
                            {
                                // Only the first cell of each row is read; it must hold the
                                // violation key.
                                GridState.GridCell cell = row.Cells[0];
                                // Stops rather than skips: after the first failed load or a first
                                // cell bound to another column, the remaining rows are not
                                // processed, and the bulk update still runs for rows already added
                                // if no load failed.
                                if (!res.IsSuccess || !cell.Column.Bind.Equals("InspectionCodeViolationKey"))
                                    break;

                                IInspectionCodeViolation csnCodeViolation = (IInspectionCodeViolation)NewComponent(
                                    "Welririx.CDR.Use.InspectionCodeViolation", CurrentUser);

                                if (csnCodeViolation != null)
                                {
                                    csnCodeViolation.InspectionCodeViolationKey = Converter.CastToInt(cell.Value);

                                    res += csnCodeViolation.LoadByKey();

                                    if (res.IsSuccess)
                                    {
                                        String strStatus = Converter.CastToString(obj[0]);
                                        DateTime dtEffDate = (DateTime)obj[1];
                                        String comment = Converter.CastToString(obj[2]);                                        

                                        // A status or date equal to its NullDefault value leaves
                                        // the stored value unchanged.
                                        if (!strStatus.Equals(NullDefault.StringDefault))
                                        {
                                            csnCodeViolation.ViolationStatus.Code = strStatus;
                                        }

                                        if (!dtEffDate.Equals(NullDefault.DateTimeDefault))
                                        {
                                            csnCodeViolation.StatusDateTime = dtEffDate;
                                        }
                                        // Comment merge example: stored "A<br><br>B" plus new "C"
                                        // gives "A<br>B<br><br>C". Each existing double break is
                                        // shortened to one before the new comment is added after a
                                        // double break, so only the newest comment stands apart.
                                        if (!csnCodeViolation.Comments.Equals(NullDefault.StringDefault))
                                        {
                                            if (!comment.Equals(NullDefault.StringDefault))
                                            {
                                                csnCodeViolation.Comments = csnCodeViolation.Comments.Replace("<br><br>", "<br>") + "<br><br>" + comment;
                                            }
                                        }
                                        else
                                        {                                            
                                            // With no stored comment, the new one is stored as
                                            // given, even when it too is the default.
                                            csnCodeViolation.Comments = comment;
                                        }
                                        csnCodeVio.Add(csnCodeViolation);                                            
                                    }
                                 }
                            }

                        // The bulk update runs only if every load so far succeeded.
                        if (res.IsSuccess)
                        {
                            res += csnCodeVio.ManageBulkUpdateCodeViolation();
                            if (res.IsSuccess)
                            {
                                // Reloads the whole inspection, not just the collection, before
                                // redrawing the grid.
                                res += RefreshGrids(gsCodeViolationState);                            
                            }
                        }
                    }
                }
            }
            return res;
        }

        /// <summary>
    	/// Reloads the inspection component and refreshes the code violation grid.
    	/// </summary>
    	/// <param name="keys">not used.</param>
    	/// <returns>Result</returns>
        public Result ReloadInspectionsGrid(params object[] keys)
        {            
            // Callback-style signature so it can be handed to child applets; the arguments are not
            // read, and nothing happens if the grid state cannot be found.
            Result res = Result.Success;
            GridState gsCodeViolationState = this.GetControlValue(GetDecoratedName("gInspCodeViols")) as GridState;
            if (gsCodeViolationState != null)
            {
                res = RefreshGrids(gsCodeViolationState);
            }

            return res;
        }

        /// <summary>
        /// The component must be reloaded first so the grid refresh reads current data; the grid is
        /// not refreshed if the reload fails.
        /// </summary>
        private Result RefreshGrids(GridState grdCodeViolationState)
        {                        
            Result res = Result.Success;

            res += RefreshComplist();

            if (res.IsSuccess)
            {
                res += grdCodeViolationState.Refresh(true);
            }

            return res;
        }
        
        #endregion Public Methods

        #region Private Methods
        /// <summary>
        /// Reloads the inspection from storage. Clear resets the component, so the key is saved
        /// before it and written back after, and inspections with a key of 1 or less are left
        /// alone.
        /// </summary>
        private Result RefreshComplist()
        {
            Result res = Result.Success;

            IInspection insObj = (IInspection)CompList.GetByID(m_UseInsp);

            if (insObj != null)
            {
                if (insObj.InspectionKey > 1)
                {
                    int nInspKey = insObj.InspectionKey;
                    res += insObj.Clear();
                    if (res.IsSuccess)
                    {
                        insObj.InspectionKey = nInspKey;
                        res += insObj.LoadByKey();
                    }
                }
            }
            else
            {
                // A missing component is reported as a critical result, not thrown.
                res += new Result(ResultCodesApplet.NULLComplist, ResultSeverity.Critical,
                    "Unable to retrive Inspection object from the complist in RefreshComplist()");
            }
            return res;
        }

        /// <summary>
        /// Loads the localized message by its ID. When the control ID equals
        /// NullDefault.StringDefault the message goes to a critical message box; otherwise it is
        /// attached as a validation message on that control.
        /// </summary>
        private Result DisplayMessage(string p_strMsgID, string p_strControlID)
        {
            Result res = Result.Success;

            string strMsg = NullDefault.StringDefault;
            res += Strings.LoadLocalString(ref strMsg, this, p_strMsgID);
            if (res.IsSuccess)
            {
                if (p_strControlID.Equals(NullDefault.StringDefault))
                {
                    res += OpenMessageBox(strMsg, CmdShowMessageBox.MessageBoxType.Critical);
                }
                else
                {                
                    res += Page.AddCommand(new CmdSetValidationMsg(p_strControlID, strMsg));    
                }
                
                if (!res.IsSuccess)
                {
                    // The failure note is added to the results already gathered, so the caller
                    // sees both the cause and this entry.
                    res += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Critical, "DisplayMessage() failed.");
                    return res;
                }
            }
            else
            {
                res += new Result(this, ResultCodesApplet.UNABLEToReadResource, ResultSeverity.Critical, "Unable to read resource file in DisplayMessage().");
            }
            return res;
        }
        #region "GridViewState retrieval"
        /// <summary>
        /// Returns the value of the first cell bound to sBind in the single added row (action flag
        /// 1) or the single updated row (any other flag) of the named grid, and "" when the grid,
        /// the row or the column cannot be found.
        /// </summary>
        private string GetGridCellData(string sBind, string sGridName, int nActionFlag)
        {
            string strRtn = "";
            string sFullName = "";

            if (sGridName != null && sGridName.Length > 0)
            {
                sFullName = GetGridID(sGridName);
                if (sFullName != null)
                {
                    GridState sgcGridState = this.GetControlValue(sFullName) as GridState;
                    if (sgcGridState != null)
                    {
                        // Get the index row.
                        GridState.GridRowCollection gridRow = null;
                        if (nActionFlag == m_nActionAdd)
                            gridRow = sgcGridState.AddedRows;
                        else
                            gridRow = sgcGridState.UpdatedRows;

                        // Exactly one changed row is required; zero rows or several give "".
                        if (gridRow.Count == 1)
                        {
                            foreach (GridState.GridCell gridCell in gridRow[0].Cells)
                            {
                                if (gridCell.Column.ID != null)
                                {
                                    // CompareTo is case-sensitive here, so the bind name must
                                    // match exactly.
                                    if (gridCell.Column.Bind.CompareTo(sBind) == 0)
                                    {
                                        strRtn = gridCell.Value.ToString();                        
                                        break;
                                    }
                                }
                            }
                        }
                    }                    
                }
            }

            return strRtn;
        }

        /// <summary>
        /// Returns the first recorded client ID ending with the given name. If none match, the loop
        /// ends holding the last entry, and an empty list gives "".
        /// </summary>
        private string GetGridID(string sGridID)
        {
            string strRtn = "";
            
            foreach (Object info in m_GridNamesList)
            {
                strRtn = (string)info;
                if (strRtn.EndsWith(sGridID))
                    break;
            }

            return strRtn;
        }
        #endregion "GridViewState retrieval"
        /// <summary>
        /// Sets the grid's add, edit, delete and view rights. Each check passes two paths: the
        /// application path from the parent delegate, and an inspection path picked by AccessType
        /// and ending in the application status code.
        /// </summary>
        private Result SetAccessIdsFromInspType()
        {
            Result nRes = Result.Success;

            if (ParentDelegate != null)
            {
                string baseApplicationPath = (string)GetDelegateProperty(this.ParentDelegate, "BaseAccessPath");
                string accessType = (string)GetDelegateProperty(this.ParentDelegate, "AccessType");
                string baseInspAccessPath = "";

                if (baseApplicationPath != null && accessType != null)
                {
                    // Any AccessType other than the two listed leaves the inspection path empty,
                    // so the checked paths begin with "View Code Violations/".
                    switch (accessType)
                    {
                        case "InspectionRecordResult":
                            baseInspAccessPath = "CDR/Use/Status Codes/Inspection/Record Inspection Results/";

                            break;
                        case "InspectionViewer":
                            baseInspAccessPath = "CDR/Use/Status Codes/Inspection/View Inspection/";
                            break;
                    }
                    
                    // Unlike InitialLoad, this lookup uses the decorated name, and rights are set
                    // only when both the grid and the label are found.
                    Grid gCodeViol = (Grid) FindControl(GetDecoratedName("gInspCodeViols"));
                    Label lblUpdateStatus = (Label)FindControl("lblUpdateStatus");

                    if (gCodeViol != null && lblUpdateStatus != null)
                    {
                        IInspection insObj = (IInspection)CompList.GetByID(m_UseInsp);

                        // For example, with AccessType "InspectionViewer" and status code S, the
                        // second path is "CDR/Use/Status Codes/Inspection/View Inspection/View
                        // Code Violations/View Code Violations/Add/Status/S".
                        gCodeViol.CanAdd = CurrentUser.HaveAccRight(baseApplicationPath + "View Code Violations/View Code Violations/Add",
                            baseInspAccessPath + "View Code Violations/View Code Violations/Add/Status/" +
                            insObj.UseApplication.UseApplicationStatus.Code);

                        gCodeViol.CanEdit = CurrentUser.HaveAccRight(baseApplicationPath + "View Code Violations/View Code Violations/Update",
                            baseInspAccessPath + "View Code Violations/View Code Violations/Update/Status/" +
                            insObj.UseApplication.UseApplicationStatus.Code);

                        gCodeViol.CanDelete = CurrentUser.HaveAccRight(baseApplicationPath + "View Code Violations/View Code Violations/Delete",
                            baseInspAccessPath + "View Code Violations/View Code Violations/Delete/Status/" +
                            insObj.UseApplication.UseApplicationStatus.Code);
                        
                        nRes += ShowControl(GetDecoratedName("gInspCodeViols"), CurrentUser.HaveAccRight(baseApplicationPath + "View Code Violations/View Code Violations/View Code Violations",
                            baseInspAccessPath + "View Code Violations/View Code Violations/View/Status/" +
                            insObj.UseApplication.UseApplicationStatus.Code));
                        // The status update label is only hidden here, never shown again, so its
                        // visibility otherwise stays as the markup sets it.
                        if (!gCodeViol.CanEdit)
                        {
                            lblUpdateStatus.IsVisible = false;
                        }
                    }
                }
            }

            return nRes;
        }

        // Load the primary component when not in InitView
        protected override Result LoadPrimaryComponent()
        {
            Result rs = base.LoadPrimaryComponent();

            if (ParentDelegate != null)
            {
                string baseApplicationPath = (string)GetDelegateProperty(this.ParentDelegate, "BaseAccessPath");
                string accessType = (string)GetDelegateProperty(this.ParentDelegate, "AccessType");
                string baseInspAccessPath = "";

                if (baseApplicationPath != null && accessType != null)
                {
                    switch (accessType)
                    {
                        case "InspectionRecordResult":
                            baseInspAccessPath = "CDR/Use/Status Codes/Inspection/Record Inspection Results/";

                            break;
                        case "InspectionViewer":
                            baseInspAccessPath = "CDR/Use/Status Codes/Inspection/View Inspection/";
                            break;
                    }
                    
                    
                    // Rights are set on the GridState here, while SetAccessIdsFromInspType sets
                    // them on the Grid control.
                    GridState gCodeViol = (GridState) GetControlValueContaining("gInspCodeViols");

                    if (gCodeViol != null)
                    {
                        IInspection insObj = (IInspection)CompList.GetByID(m_UseInsp);

                        gCodeViol.CanAdd = CurrentUser.HaveAccRight(baseApplicationPath + "View Code Violations/View Code Violations/Add",
                            baseInspAccessPath + "View Code Violations/View Code Violations/Add/Status/" +
                            insObj.UseApplication.UseApplicationStatus.Code);

                        gCodeViol.CanEdit = CurrentUser.HaveAccRight(baseApplicationPath + "View Code Violations/View Code Violations/Update",
                            baseInspAccessPath + "View Code Violations/View Code Violations/Update/Status/" +
                            insObj.UseApplication.UseApplicationStatus.Code);

                        gCodeViol.CanDelete = CurrentUser.HaveAccRight(baseApplicationPath + "View Code Violations/View Code Violations/Delete",
                            baseInspAccessPath + "View Code Violations/View Code Violations/Delete/Status/" +
                            insObj.UseApplication.UseApplicationStatus.Code);
                        
                        rs += ShowControl(GetDecoratedName("gInspCodeViols"), CurrentUser.HaveAccRight(baseApplicationPath + "View Code Violations/View Code Violations/View Code Violations",
                            baseInspAccessPath + "View Code Violations/View Code Violations/View/Status/" +
                            insObj.UseApplication.UseApplicationStatus.Code));

                        // The label's stored name carries a prefix, so it is found by suffix
                        // before its attribute is set.
                        String controlName = GetControlName("lblUpdateStatus");
                        // The attribute is set only when the name found differs from
                        // NullDefault.StringDefault.
                        if (!controlName.Equals(NullDefault.StringDefault))
                        {
                            // Sets visibility both ways, so the label follows the current edit
                            // right on each load.
                            if (!gCodeViol.CanEdit)
                            {
                                SetControlAttribute(controlName, "Visible", false);
                            }
                            else
                            {
                                SetControlAttribute(controlName, "Visible", true);
                            }
                        }
                    }
                }
            }
            return rs;
        }

        /// <summary>
		/// This method is to the full name of the control, this is to address a designer and code
		/// namespace change discrepency. In the designer, controls names do not have their namespace
		/// applied, and as such GetControlValueContaining does not find the control. For list controls
		/// that use namespaces, we must apply the namespace findings.
		/// </summary>
		private string GetControlName(string sGridName)
		{
			// Returns the first key in VContext.ControlValues ending with the given name, or "" if
			// no key matches.
			string strControlName = "";
			IDictionaryEnumerator ctrlValuesEnum = VContext.ControlValues.GetEnumerator();
			if (ctrlValuesEnum != null)
			{					
				while (ctrlValuesEnum.MoveNext())
				{
                    if (ctrlValuesEnum.Key.ToString().EndsWith(sGridName))
					{
						strControlName = ctrlValuesEnum.Key.ToString();
						break;
					}
				}
			}
			
			return strControlName;
		}
	#endregion Private Methods
	}
}
