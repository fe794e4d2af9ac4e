/*
 * Runs the window where a user records the result of one inspection. SetDefaultValues fills
 * CompList with three components: the inspection being recorded, a second inspection that becomes
 * the re-inspection, and a code-violation record. InitView loads the inspection and opens the
 * result page, and InitialLoad fills that page's tabs. Tabs, grids, attachments and save buttons
 * are gated by access rights built from application type, inspection type and application status.
 * Saving validates the result code and inspector, then either records directly or opens a
 * re-inspection or compliance page whose OK handler closes back towards SaveInspection. State
 * values "CurrentPage", "CurrentAction" and "Updated" steer loading, closing and the value
 * returned to the caller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web.UI;



using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.AccessControl;
using Welririx.Resources;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

using Welririx.CDR;

namespace Welririx.CDR.Use
{
    /// <summary>
    /// Inspection-result viewer built on the info viewer base, which supplies previous/next
    /// navigation over the inspections grid that InitInfoViewer registers. Most handlers fetch the
    /// shared inspection from CompList by ID, so they need SetDefaultValues to have run first.
    /// </summary>
    public class UseInspectionRecordResultApplet : InfoViewerApplet
    {
        /// <summary>
        /// IDs under which SetDefaultValues stores the three components in CompList; every later
        /// CompList.GetByID call uses one of them, and m_UseInspection is also handed to
        /// InitInfoViewer as the component name.
        /// </summary>
        private const string m_UseInspection = "Inspection";
        private const string m_UseReInspection = "ReInspection";
        private const string m_UseComplianceInfo = "InspectionCodeViolation";

        private const int m_nActionAdd = 1;
        private const int m_nActionUpd = 2;

        /// <summary>
        /// Moniker of the child applet that OnAddInspectionDetail opens to pick an inspection
        /// detail type; its answer comes back through OnInspectionDetailPopupClosed.
        /// </summary>
        private const string InspectionDetailsPopupAppletMoniker = "Welririx.CDR.Use.UseInspectionDetailsPopupApplet";
        /// <summary>
        /// Moniker used both to build an inspection detail for deletion in DeleteGridRows and to
        /// create a new one in OnInspectionDetailPopupClosed.
        /// </summary>
        private const string InspectionDetailMoniker = "Welririx.CDR.Use.InspectionDetail";
        private const string UPDATED = "Updated";

        #region Constructor and Properties
        public UseInspectionRecordResultApplet() : base() {}
        /// <summary>
        /// Session key names are prefixed with the instance id, so two open copies of this applet
        /// keep separate values; for instance id "X" this gives "X_InfoViewerInitVal".
        /// InitInfoViewer writes these four keys and CleanUpStateSettings clears them.
        /// </summary>
        private string InitialValue
        {
            get
            {
                return VContext.InstanceId + "_InfoViewerInitVal";
            }
        }
        public string ComponentName
        {
            get
            {
                return VContext.InstanceId + "_InfoViewerComponentName";
            }
        }
        private string GridName
        {
            get
            {
                return VContext.InstanceId + "_InfoViewerGridName";
            }
        }
        /// <summary>
        /// Holds the name of the grid column the info viewer zooms on; InitInfoViewer always sets
        /// it to "Inspection.InspectionKey".
        /// </summary>
        private string ZoomColumn
        {
            get
            {
                return VContext.InstanceId + "_LastZoomColumn";
            }
        }
        /// <summary>
        /// Same page that InitView opens with OpenWindow and that InitialLoad recognises by the
        /// "CurrentPage" state value.
        /// </summary>
        protected override string PageUrl
        {
            get { return PagePath + "/UseInspectionRecordResult.aspx"; }
        }
        /// <summary>
        /// Session key that remembers which control opened a popup. OnResultCodePopup,
        /// OnUseInspectionPopup, OnAddDetail and OnAddInspectionDetail set it; PopupClosed reads
        /// it, writes the answer into that control, and removes the key.
        /// </summary>
        protected string SessionPopupSource
        {
            get { return VContext.InstanceId + "_SOURCE"; }
        }
        /// <summary>
        /// Stored pair "applicationType/inspectionCode" written by SetAccessFromInspectionType; the
        /// getter turns a missing value into "", so callers never see null.
        /// </summary>
        protected string CurrentInspType
        {
            get 
            {
                return GetStateValue("CurrentInspType") == null ? "" : (string)GetStateValue("CurrentInspType");
            }
            set
            {
                SaveStateValue("CurrentInspType", value);       
            }
        }
        public string AccessType
        {
            get
            {
                return "InspectionRecordResult";
            }
        }
        /// <summary>
        /// Builds the access-path prefix from the stored type pair by splitting it at '/'; a stored
        /// "Res/Final" yields "CDR/Use/Application Types/Res/Inspection/Final/Record Inspection
        /// Results/". With nothing stored it returns null.
        /// </summary>
        public string BaseAccessPath
        {
            get
            {
                if (!string.IsNullOrEmpty(CurrentInspType))
                {
                    string appType = CurrentInspType.Split('/')[0];
                    string inspType = CurrentInspType.Split('/')[1];

                    return "CDR/Use/Application Types/" + appType + "/Inspection/" + inspType + "/Record Inspection Results/";
                }
                return null;
            }
        }
        /// <summary>
        /// Result code the inspection had when it was loaded or last saved; InitialLoad, the
        /// previous/next handlers and SaveInspection refresh it, and the getter returns "" when
        /// unset.
        /// </summary>
        private string InitialResultCode
        {
            get { return GetStateValue("InitialResultCode") == null ? "" : GetStateValue("InitialResultCode").ToString(); }
            set { SaveStateValue("InitialResultCode", value); }
        }
        #endregion

        #region Save/Restore State

        protected override Result RetrieveStateSettings()
        {
            return base.RetrieveStateSettings();
        }
        protected override void SaveStateSettings(bool final)
        {
            base.SaveStateSettings(final);
        }
        /// <summary>
        /// Clears every plain-named state value this applet saves, then also passes the
        /// instance-prefixed names that InitInfoViewer and the popup handlers use as session keys.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();

            ClearStateValue("CurrentPage");
            ClearStateValue("CurrentInspType");
            ClearStateValue("InfoViewerGridName");
            ClearStateValue("InfoViewerInitVal");
            ClearStateValue("InfoViewerComponentName");
            ClearStateValue("LastZoomColumn");
            ClearStateValue("IsZoomView");
            ClearStateValue("Updated");
            ClearStateValue("CurrentAction");
            ClearStateValue("InitialResultCode");

            ClearStateValue(InitialValue);
            ClearStateValue(ComponentName);
            ClearStateValue(GridName);
            ClearStateValue(ZoomColumn);
            ClearStateValue(SessionPopupSource);
        }
        #endregion

        //This method set up the basic components of the User Applet
        protected override Result SetDefaultValues()
        {
            Result result = Result.Success;
            // Validation is left to the handlers: OnRecordResultSave, OnReInspectionOkay and
            // OnComplyOkay call ValidatePageControls themselves before acting.
            PageValidationMode = PageValidationMode.Manual;
		    try
		    {
                result = base.SetDefaultValues();

                // Empties CompList before adding the three components, so a reused applet does not
                // keep components from an earlier inspection.
                if (CompList != null)
                    CompList.Clear();

                // Both this and the next component come from the same Inspection moniker; the
                // first is loaded with the inspection being recorded, the second stays new and
                // carries the re-inspection's schedule and assignee into RecordInspectionResult.
                IInspection inspection = (IInspection) ServerApplication.NewComponent("Welririx.CDR.Use.Inspection", null, CurrentUser);
                
                if (inspection != null)
                    CompList.Add(inspection, m_UseInspection);

                IInspection reInspection = (IInspection) ServerApplication.NewComponent("Welririx.CDR.Use.Inspection", null, CurrentUser);
                
                if (reInspection != null)
                    CompList.Add(reInspection, m_UseReInspection);

                // Code-violation record filled by the compliance pages and passed to
                // RecordInspectionResult together with the re-inspection in SaveInspection.
                IInspectionCodeViolation useComplianceInfo = (IInspectionCodeViolation) ServerApplication.NewComponent("Welririx.CDR.Use.InspectionCodeViolation", null, CurrentUser);
                
                if (useComplianceInfo != null)
                    CompList.Add(useComplianceInfo, m_UseComplianceInfo);

                // "Updated" must hold a bool from the start, because OnCancelClick and OnClose
                // cast it straight to bool when the window closes.
                SaveStateValue("Updated", false);
			}
			catch (Exception exc)
			{
                // Exceptions are shown to the user instead of propagating; the method then returns
                // whatever the base call had produced.
                OpenErrorBox(exc);
			}
		    return result;
        }

        /// <summary>
        /// Deletes rows from the two detail grids one by one, each only after a rights check; other
        /// grids go to the base implementation. The grid is found by substring match on its ID,
        /// because the page decorates control IDs.
        /// </summary>
        protected override Result DeleteGridRows(GridState gs)
        {
            Result result = Result.Success;
 
            if (gs.ID.IndexOf("gridApplicationDetails") != -1)
            {
                foreach (int ApplicationDetailKey in gs.DeletedKeys)
                {
                    // Each deleted key is loaded first, so its detail type's access item and the
                    // application's status code are available for the rights check.
                    IApplicationDetail appDetail = (IApplicationDetail) NewComponent("Welririx.CDR.Use.ApplicationDetail");

                    appDetail.ApplicationDetailKey = ApplicationDetailKey;
                    result = appDetail.LoadByKey();
                    if (result.IsSuccess)
                    {
                        int accessId = appDetail.ApplicationDetailType.AccessItem.AccessId;
                        // Access ids 0 and 1 are treated as having no usable access item, so the
                        // user gets the "no access" message instead of a delete.
                        if ((accessId != 0) && (accessId != 1))
                        {
                            string strAccPath = "";
                            Result pathResult = CurrentUser.GetAccPath(accessId, ref strAccPath);
                            if (pathResult.IsSuccess)
                            {
                                // Drops the last path segment and appends "/Delete"; an access
                                // path "A/B/View" becomes "A/B/Delete". The status-code right for
                                // the application's current status must also hold.
                                int lastSlashPos = strAccPath.LastIndexOf("/");
                                strAccPath = strAccPath.Remove(lastSlashPos, strAccPath.Length - lastSlashPos);

                                if (CurrentUser.HaveAccRight(strAccPath + @"/Delete", "CDR/Use/Status Codes/Application Detail/Delete/Status/" + appDetail.UseApplication.UseApplicationStatus.Code))
                                {
                                    // Each permitted detail is deleted on its own. Results
                                    // accumulate with +=.
                                    result += appDetail.Delete();
                                }
                                else
                                {
                                    base.SetValidationMessage(gs.ID, "User does not have access to delete " + 
                                                        appDetail.ApplicationDetailType.Description + " application details.");
                                }
                            }
                            else
                            {
                                // A failed path lookup only shows a message box; that row is
                                // neither deleted nor reported in the grid's validation message.
                                OpenMessageBox("There was an error getting the access path from the access id.");
                            }
                        }
                        else
                        {
                            base.SetValidationMessage(gs.ID, "User does not have access to delete " + 
                                appDetail.ApplicationDetailType.Description + " application details.");
                        }
                    }
                }
                // Refreshes the grid once after the loop, so it shows the rows that were deleted
                // and the ones kept back by the rights check.
                gs.Refresh(true);
            }
            else if (gs.ID.IndexOf("gridInspectionDetails") != -1)
            {
                // Same flow as the application details branch, except that the status code is read
                // from the application of the detail's own inspection.
                foreach (int inspectionDetailKey in gs.DeletedKeys)
                {
                    IInspectionDetail inspDetail = (IInspectionDetail)NewComponent(InspectionDetailMoniker);
                    inspDetail.InspectionDetailKey = inspectionDetailKey;
                    result = inspDetail.LoadByKey();
                    if (result.IsSuccess)
                    {
                        int accessId = inspDetail.InspectionDetailType.AccessItem.AccessId;
                        if ((accessId != 0) && (accessId != 1))
                        {
                            string strAccPath = "";
                            Result pathResult = CurrentUser.GetAccPath(accessId, ref strAccPath);
                            if (pathResult.IsSuccess)
                            {
                                int lastSlashPos = strAccPath.LastIndexOf("/");
                                strAccPath = strAccPath.Remove(lastSlashPos, strAccPath.Length - lastSlashPos);

                                if (CurrentUser.HaveAccRight(strAccPath + @"/Delete", "CDR/Use/Status Codes/Inspection/Inspection Detail/Delete/Status/" + inspDetail.Inspection.UseApplication.UseApplicationStatus.Code))
                                {
                                    result += inspDetail.Delete();
                                }
                                else
                                {
                                    base.SetValidationMessage(gs.ID, "User does not have access to delete " +
                                                        inspDetail.InspectionDetailType.Description + " inspection details.");
                                }
                            }
                            else
                            {
                                OpenMessageBox("There was an error getting the access path from the access id.");
                            }
                        }
                        else
                        {
                            base.SetValidationMessage(gs.ID, "User does not have access to delete " +
                                inspDetail.InspectionDetailType.Description + " inspection details.");
                        }
                    }
                }
                gs.Refresh(true);
            }
            else
            {
                result = base.DeleteGridRows(gs);
            }
            return result;
        }

        #region CommandHandler

        /// <summary>
        /// Queues client commands that enable or disable the assign and save-and-close buttons on
        /// the "nbUseInspectionRecordResult" navigation bar; both results are summed into the
        /// returned result.
        /// </summary>
        private Result DisableSaveButton(bool Disable)
        {
            Result result = Result.Success;
            
            result += this.Page.AddCommand(new CmdSetInternalButtonDisabled("nbUseInspectionRecordResult", "btnAssignInspection", Disable));
            result += this.Page.AddCommand(new CmdSetInternalButtonDisabled("nbUseInspectionRecordResult", "btnSaveClose", Disable));
            return result;
        }

        /// <summary>
        /// Depth-first search through the control tree that returns the first NavigationBar found,
        /// checking the control itself before its children in order; returns null when none is
        /// found.
        /// </summary>
        private NavigationBar findNavBar(Control cont)
        {
            if (cont is NavigationBar)
                return cont as NavigationBar;
            else
            {
                if (cont.HasControls())
                {
                    for (int i = 0; i < cont.Controls.Count; i++)
                    {
                        NavigationBar nb = findNavBar(cont.Controls[i]);
                        if (nb != null)
                            return nb;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Registers the inspection key and component name for the info viewer in session under
        /// instance-prefixed keys. When a grid containing "gUseInspections" is present, its ID and
        /// the zoom column are stored as well.
        /// </summary>
        public override Result InitInfoViewer(object key, string componentName)
        {
            this.VContext.Session[this.InitialValue] = key;
            this.VContext.Session[this.ComponentName] = componentName;

            // The grid's own ID goes to session only when its state is present in this request,
            // while the decorated name below is always saved.
            GridState gridState = (GridState)GetControlValueContaining("gUseInspections");
            if (gridState != null)
            {
                string gName = gridState.ID;
                this.VContext.Session[this.GridName] = gName;
                this.VContext.Session[this.ZoomColumn] = "Inspection.InspectionKey";
            }
            SaveStateValue("InfoViewerGridName", GetDecoratedName("gUseInspections")); //store this info, in case of postback
            SaveStateValue("InfoViewerInitVal", key);
            SaveStateValue("InfoViewerComponentName", componentName);
            SaveStateValue("LastZoomColumn", "Inspection.InspectionKey");
            
            return Result.Success;
        }
        
        /// <summary>
        /// Entry point for one inspection key. The key is cast to int, so a non-int object throws
        /// and ends in the error box. Loads the shared inspection, and its application only when
        /// the application key is above 1, then opens the result page.
        /// </summary>
        public override Result InitView(object objKey)
        {
            Result result = Result.Success;
            try
            {
                int inspKey = (int)objKey;

                // Keeps an IsZoomView already set by the array overload and otherwise defaults it
                // to false.
                if (GetStateValue("IsZoomView") == null)
                    SaveStateValue("IsZoomView", false);
                InitInfoViewer(inspKey, m_UseInspection);
                IInspection insp = (IInspection)CompList.GetByID(m_UseInspection);
                insp.InspectionKey = inspKey;
                result = insp.LoadByKey();
                if (result.IsSuccess)
                {
                    if (insp.UseApplication.UseApplicationKey > 1)
                        insp.UseApplication.LoadByKey();
                    // Opens the result page at 800 by 636, and "CurrentPage" is recorded so that
                    // the page's InitialLoad takes the result-page branch.
                    result = OpenWindow(PagePath + "/UseInspectionRecordResult.aspx", 800, 636);
                    SaveStateValue("CurrentPage", "UseInspectionRecordResult.aspx");
                }
                else
                {
                    // A failed load becomes an exception so the catch below shows its description
                    // in the error box; the failed result is still returned.
                    throw new Exception(result.Description);
                }

            }
            catch (Exception exc)
            {
                OpenErrorBox(exc);
            }
            return result;
        }

        /// <summary>
        /// Inits the applet with parameters.
        /// </summary>
        /// <param name="oParam">Parameters: 0 - Inspection Key; 1 - IsZoomView</param>
        public Result InitView(object[] oParam)
        {
            Result result = Result.Success;
            if (oParam != null)
            {
                if (oParam.Length == 2)
                    SaveStateValue("IsZoomView", (bool)oParam[1]);
                result = InitView((int)oParam[0]);
            }
            else
            {
                result = new Result(4192001, ResultSeverity.Error, "No Inspection Key Provided");
            }
            return result;
        }

        /// <summary>
        /// Runs on first load of a page this applet opened and branches on the "CurrentPage" state
        /// value. The result page gets its tab content, base loading, the initial result code and
        /// type-based access. The re-inspection page gets the assigned inspector filled in, and any
        /// other page gets no extra work here.
        /// </summary>
        protected override Result InitialLoad()
        {
            Result result = Result.Success;

            string strCurPage = "";
            strCurPage = (string) GetStateValue("CurrentPage");
            if (strCurPage.Length > 0 && strCurPage.CompareTo("UseInspectionRecordResult.aspx") == 0)
            {
                UseInspectionRecordResult uirrPage = VContext.Page as UseInspectionRecordResult;

                // Only tab pages bound to this applet's moniker are handled; each gets this
                // instance's id so its content talks back to this applet.
                TabPane tabResultInfo = (TabPane)uirrPage.FindControl("tpResultInfo");

                foreach (Control c in tabResultInfo.Controls)
                {
                    TabPage tabPageToLoad = c as TabPage;
              
                    if (tabPageToLoad.Moniker == "Welririx.CDR.Use.UseInspectionRecordResultApplet")
                    {
                        tabPageToLoad.AppletId = this.VContext.InstanceId;
                        // Each tab page's Method selects the user control loaded into it; a Method
                        // not listed here loads nothing in this loop.
                        switch (tabPageToLoad.Method)
                        {
                            case "Rule_swpResults":
                                result = tabPageToLoad.LoadContent(PagePath + "/UseInspRecResultsTabResults.ascx");
                                break;
                            case "Rule_swpCodeViolations":
                                result = tabPageToLoad.LoadContent(PagePath + "/UseInspRecResultsTabCodeViols.ascx");
                                break;
                            case "Rule_swpLog":
                                result = tabPageToLoad.LoadContent(PagePath + "/UseInspRecResultsTabLog.ascx");
                                break;
                            case "Rule_swpConditions":
                                result = tabPageToLoad.LoadContent(PagePath + "/UseInspRecResultsTabConditions.ascx");
                                break;
                        }
                    }
                }
               
                // The base load is added to the tab-loading result, so a failed tab load also
                // skips reading the initial result code below.
                result += base.InitialLoad();
                if (result.IsSuccess)
                {
                    IInspection insp = (IInspection)CompList.GetByID(m_UseInspection);
                    if (insp != null)
                    {
                        InitialResultCode = insp.InspectionResult.Code;
                    }
                }

                // Passes false, so tab and save-button access are recomputed only if the
                // inspection's type pair differs from the stored one.
                result += SetAccessFromInspectionType(false);
            }
            else if (strCurPage.Length > 0 && strCurPage.CompareTo("UseReInspection.aspx") == 0)
            {
                // The re-inspection starts out assigned to the inspector that the application
                // reports for the original inspection; when none is found, AssignedTo stays as it
                // was.
                IInspection originalInsp = (IInspection)CompList.GetByID(m_UseInspection);
                IInspection reInsp = (IInspection)CompList.GetByID(m_UseReInspection);

                if (originalInsp != null && reInsp != null)
                {
                    IEmployee emp = null;

                    result = originalInsp.UseApplication.GetAssignedInspector(originalInsp, ref emp);
                    if (result.IsSuccess && emp != null)
                    {
                        reInsp.AssignedTo = emp;
                    }
                }
            }

            return result;
        }
        
		/// <summary>
		/// Loads the application details control into the tab named by keys[0], which is cast to
		/// string, and then applies the user's view, add and delete rights to the freshly loaded
		/// grid.
		/// </summary>
		public Result Rule_swpApplicationDetails(params object[] keys)
		{
			Result result = Result.Success;

			result = FillTab(VContext.SourceID, (string)keys[0], PagePath + "/UseInspectionApplicationDetails.ascx");

			if (result.IsSuccess)
			{
				result = SetAccessOnApplicationDetailArea();
			}
			return result;
		}
		
		/// <summary>
		/// Same pattern as the application details tab, for the inspection details grid.
		/// </summary>
		public Result Rule_swpInspectionDetails(params object[] keys)
		{
			Result result = Result.Success;

			result = FillTab(VContext.SourceID, (string)keys[0], PagePath + "/UseInspectionDetails.ascx");

			if (result.IsSuccess)
			{
				result = SetAccessOnInspectionDetailArea();
			}
			return result;
		}
		
		public Result Rule_swpComments(params object[] keys)
		{
			Result result = Result.Success;
			result = FillTab(VContext.SourceID, (string)keys[0], PagePath + "/UseInspRecResultsTabComments.ascx");

			return result;
		}

        /// <summary>
        /// After a successful fill the attachment control's view, add and delete rights are set;
        /// the result of that step is not added to the returned result.
        /// </summary>
        public Result Rule_swpAttachments(params object[] keys)
		{
			Result result = Result.Success;
			result = FillTab(VContext.SourceID, (string)keys[0], PagePath + "/UseInspViewerAttachmentsTab.ascx");

			if (result.IsSuccess)
			{
                SetAccessOnAttachmentArea();
			}

			return result;
		}


        /// <summary>
        /// Opens the filter-code popup for inspection results of this inspection's type, seeded
        /// with the code currently typed into the result box. The source control is stored in
        /// session first, so PopupClosed can write the picked code back into it.
        /// </summary>
        public Result OnResultCodePopup()
        {
            Result result = Result.Success;

            IInspectionResult inspRes = (IInspectionResult)ServerApplication.NewComponent("Welririx.CDR.Use.InspectionResult", null, CurrentUser);
            if (inspRes != null)
            {
                inspRes.Code = (string)GetControlValueContaining("ebInspectionResult");
            }

            IInspection insp = (IInspection)CompList.GetByID(m_UseInspection);

            if (insp != null)
            {
                VContext.Session[SessionPopupSource] = VContext.SourceID;

                result = CallChildApplet("Welririx.CDR.Use.UseFilterCodePopupApplet", new EventDelegate(PopupClosed),
                                           new object[] { CDRFilterCodeGroupType.InspectionResult, insp.InspectionType.InspectionTypeKey, inspRes.Code }
                                           );
            }
            return result;
        }

        /// <summary>
        /// The user select cancel when record inspection result
        /// </summary>
        public void OnRecordResultCancel()
        {
            CompList.Clear();
            CloseView();
        }

        public Result OnPreviousInspResult()
        {
            return Result.Success;
        }

        /// <summary>
        /// A non-string val carries the key of the inspection now shown. It is loaded into the
        /// shared component and its result code captured before the base navigation runs.
        /// Afterwards the attachment, application detail and inspection detail access are
        /// re-applied, each step only while the result is still a success.
        /// </summary>
        public override Result InfoPreviousButtonClicked(object val, bool windowClosed)
        {
            Result res = Result.Success;

            if (!(val is string))
            {
                IInspection insp = (IInspection)CompList.GetByID(m_UseInspection);

                if (insp != null)
                {
                    insp.InspectionKey = (int)val;
                    insp.LoadByKey();

                    InitialResultCode = insp.InspectionResult.Code;
                }
                // Passing true sets the save buttons by the record right for the inspection now
                // shown, also when it has the same type as the previous one.
                res += SetAccessFromInspectionType(true);
            }

            // The base navigation's result decides whether the access steps below run.
            res = base.InfoPreviousButtonClicked(val, windowClosed);

            if (res.IsSuccess)
            {
                SetAccessOnAttachmentArea();
            }

            if (res.IsSuccess)
            {
                res = SetAccessOnApplicationDetailArea();
            }

            if (res.IsSuccess)
            {
                res = SetAccessOnInspectionDetailArea();
            }
            return res;
        }

        /// <summary>
        /// Mirrors InfoPreviousButtonClicked for the next inspection: reload the shared component,
        /// recapture the result code, force save-button access, navigate, then re-apply the three
        /// area rights.
        /// </summary>
        public override Result InfoNextButtonClicked(object val, bool windowClosed)
        {
            Result res = Result.Success;

            if (!(val is string))
            {
                IInspection insp = (IInspection)CompList.GetByID(m_UseInspection);
                if(insp != null)
                {
                    insp.InspectionKey = (int)val;
                    insp.LoadByKey();

                    InitialResultCode = insp.InspectionResult.Code;
                }
                res += SetAccessFromInspectionType(true);
            }

            res = base.InfoNextButtonClicked(val, windowClosed);

            if (res.IsSuccess)
            {
                SetAccessOnAttachmentArea();
            }

            if (res.IsSuccess)
            {
                res = SetAccessOnApplicationDetailArea();
            }

            if (res.IsSuccess)
            {
                res = SetAccessOnInspectionDetailArea();
            }
            return res;
        }

        /// <summary>
        /// Cancel btn handler
        /// </summary>
        public Result OnCancelClick()
        {
            // Hands the "Updated" flag back to the modal caller; this relies on SetDefaultValues
            // having stored a bool there.
            bool updated = (bool)GetStateValue("Updated");
            return CloseModalView(updated);
        }

        /// <summary>
        /// OK handler of the re-inspection page. An assignee whose employee ID is non-empty and not
        /// a single space must be an inspector, otherwise a message is shown and the window stays
        /// open. An empty assignee leaves the re-inspection unassigned.
        /// </summary>
        public Result OnReInspectionOkay()
        {
            Result res = Result.Success;
            bool passedValidation = true;

            if (this.ValidatePageControls())
            {
                IInspection reInsp = (IInspection)CompList.GetByID(m_UseReInspection);
                if (reInsp != null)
                {
                    if (reInsp.AssignedTo != null && reInsp.AssignedTo.EmployeeID.Length > 0 &&
                        reInsp.AssignedTo.EmployeeID.CompareTo(" ") != 0)
                    {
                        if (reInsp.AssignedTo.IsInspector)
                        {
                            reInsp.IsAssigned = true;
                        }
                        else
                        {
                            passedValidation = false;
                            OpenMessageBox("The assigned employee is not an inspector");
                        }
                    }
                    else
                    {
                        reInsp.IsAssigned = false;
                    }
                    if (passedValidation)
                    {
                        SaveStateValue("Updated", true);
                        // Closes the modal page naming "SaveInspection" with two false values,
                        // which match SaveInspection's two bool parameters, so the actual
                        // recording happens there.
                        res = CloseModalView("SaveInspection", false, false);
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// OK handler of the compliance pages: after page validation it closes the same way as the
        /// re-inspection page, so recording continues in SaveInspection.
        /// </summary>
        public Result OnComplyOkay()
        {
            Result res = Result.Success;
            
            if (this.ValidatePageControls())
            {
                SaveStateValue("Updated", true);
                res = CloseModalView("SaveInspection", false, false);
            }
            return res;
        }

        /// <summary>
        /// Records a result together with the re-inspection and the code-violation record gathered
        /// on the modal pages. It needs all three components in CompList and does nothing
        /// otherwise.
        /// </summary>
        public Result SaveInspection(bool bUseDefault, bool bCloseStatus)
        {
            Result res = Result.Success;
            IInspection insp = (IInspection)CompList.GetByID(m_UseInspection);
            IInspection reInsp = (IInspection)CompList.GetByID(m_UseReInspection);
            IInspectionCodeViolation codeViol = (IInspectionCodeViolation)CompList.GetByID(m_UseComplianceInfo);

            if (insp != null && reInsp != null && codeViol != null)
            {
                InitialResultCode = insp.InspectionResult.Code;

                // The schedule condition is evaluated only when a re-inspection date was entered
                // and the inspection type has a handler key above 1; the handler receives the
                // application and the re-inspection.
                if (reInsp.ScheduledDateTime != NullDefault.DateTimeDefault && insp.InspectionType.ScheduleConditionFormula.HandlerKey > 1)
                {
                    object retOutput = null;

                    res = ServerApplication.InvokeSpecificEvent(insp.InspectionType.ScheduleConditionFormula.HandlerKey, CurrentUser.UserInfo, out retOutput, insp.UseApplication, reInsp);

                    if (res.IsSuccess && retOutput != null)
                    {
                        // Only a bool false output cancels the date; true, a non-bool output or a
                        // failed call keep the entered schedule.
                        if (retOutput.GetType() == typeof(bool) && ((bool)retOutput) == false)
                        {
                            reInsp.ScheduledDateTime = NullDefault.DateTimeDefault;

                            string loadString = "sNotSchedule";
                            string strMsg = this.LoadLocalString(loadString);

                            res = OpenMessageBox(strMsg);
                        }
                    }
                }

                // The message result above is added to this one, so recording still runs after the
                // schedule was cleared.
                res += insp.RecordInspectionResult(reInsp, codeViol);
                if (res.IsSuccess)
                {
                    res += ToChildApplets();

                    if (res.IsSuccess)
                    {
                        // "CurrentAction", saved by OnRecordResultSave, decides the outcome:
                        // "Save&Close" closes the window with Updated true, while "Save" or no
                        // value reloads the inspection and keeps the window open.
                        if (GetStateValue("CurrentAction") != null)
                        {
                            string curState = Converter.CastToString(GetStateValue("CurrentAction"));

                            if (curState.Equals("Save&Close"))
                            {
                                SaveStateValue("Updated", true);
                                res += OnClose();
                            }
                            else
                            {
                                res += insp.Load();
                            }
                        }
                        else
                        {
                            res += insp.Load();
                        }
                    }
                }
            }
            return res;
        }

        public Result OnClickRecordCodeViolationSaveAndClose()
        {
            Result result = Result.Success;

            // Passes "Save&Close", which OnRecordResultSave stores as the current action so that
            // the window closes after a successful record.
            result += OnRecordResultSave("Save&Close");

            return result;
        }

        /// <summary>
        /// Main save handler, which validates and then chooses a path by the result's action.
        /// Reschedule or a partial inspection opens a re-inspection page and records later. Comply
        /// with open violations either opens the compliance page or records an automatic compliance
        /// status. Every other case records the result at once.
        /// </summary>
        public Result OnRecordResultSave(params object[] objValues)
        {
			Result result = Result.Success;

			string loadString = "RecordResultSuccess";

            IInspection insp = (IInspection)CompList.GetByID(m_UseInspection);
            if (insp != null)
            {
                bool passedValidation = true;

                // A blank or all-space result code skips the filter-code check; any other code
                // must be valid for this inspection type, or the box gets an error and nothing is
                // saved.
                if (insp.InspectionResult.Code.Trim() != "" && !CDRUtils.ValidateFilterCode(CDRProductFamily.Use, CDRFilterCodeGroupType.InspectionResult, insp.InspectionType.InspectionTypeKey, insp.InspectionResult.Code, this.CurrentUser))
                {
                    string errMsg = "Invalid Inspection Result";
                    result += SetValidationMessage(GetDecoratedName("ebInspectionResult"), errMsg);
                    passedValidation = false;
                }

                // Page validation still runs when the code check failed, so every message shows at
                // once; passedValidation only blocks the save.
                if (this.ValidatePageControls())
                {
                    if (passedValidation) 
                    {
                        // An inspected-by ID that is non-empty and not a single space must belong
                        // to an inspector; otherwise "Invalid Inspector" is shown and nothing is
                        // saved.
                        if (insp.InspectedBy.EmployeeID != null && insp.InspectedBy.EmployeeID.Length > 0 &&
                            insp.InspectedBy.EmployeeID.CompareTo(" ") != 0 && !insp.InspectedBy.IsInspector)
                        {
                            SetValidationMessage(GetDecoratedName("ebInspBy"), "Invalid Inspector");
                        }
                        else
                        {
                            string curState = NullDefault.StringDefault;
                            // Only a first argument rewrites "CurrentAction": "Save&Close" is kept
                            // as is and any other value becomes "Save". With no argument the
                            // stored action is left unchanged and curState stays at its default.
                            if (objValues != null && objValues.Length > 0)
                            {
                                curState = Converter.CastToString(objValues[0]);
                                if (curState.Equals("Save&Close"))
                                {
                                    SaveStateValue("CurrentAction", "Save&Close");
                                }
                                else
                                {
                                    SaveStateValue("CurrentAction", "Save");
                                }
                            }

                            insp.ResultBy.EmployeeID = CurrentUser.Employee.EmployeeID;

                            // Loads the chosen result code's definition, because ResultAction,
                            // CheckForPartial and the auto-compliance status below all come from
                            // it; this load's outcome also gates the branches.
                            result = insp.InspectionResult.LoadByKey();
                            bool blnCodeViolationsExist = false;
                            if (insp.GetOpenCodeViolationCount() > 0)
                            {  
                                blnCodeViolationsExist = true;
                            }

                            bool blnPartial = false;
                            // An inspection counts as partial only when the result code asks for
                            // the check and the inspection itself is marked partial.
                            if (insp.InspectionResult.CheckForPartial && insp.IsPartial)
                            {  
                                blnPartial = true;
                            }

                            if (result.IsSuccess)
                            {
                                // Reschedule, or a partial inspection, leads to a modal page and
                                // an early return; the result is recorded later through
                                // SaveInspection. The combined compliance and re-inspection page
                                // is chosen only for Comply with no auto-compliance status and
                                // open violations.
                                if (insp.InspectionResult.ResultAction == UseInspectionResultAction.Reschedule || blnPartial)
                                {
                                    if (insp.InspectionResult.ResultAction == UseInspectionResultAction.Comply && string.IsNullOrEmpty(insp.InspectionResult.AutoComplianceCodeViolationStatus.Code.Trim()) && blnCodeViolationsExist != false)
                                    {
                                        result = OpenModalWindow(PagePath + "/UseComplianceInfoReInspection.aspx", 700, 636, "Schedule Re-Inspection");
                                        // "CurrentPage" tells the modal page's InitialLoad which
                                        // branch to run; the re-inspection page gets its assigned
                                        // inspector filled in there.
                                        SaveStateValue("CurrentPage", "UseComplianceInfoReInspection.aspx");
                                    }
                                    else
                                    {
                                        result = OpenModalWindow(PagePath + "/UseReInspection.aspx", 700, 636, "Schedule Re-Inspection");
                                        SaveStateValue("CurrentPage", "UseReInspection.aspx");
                                    }
									return result;
								}
							}

							// Comply with open violations. With no auto-compliance status (empty
							// or a single space), the user fills in compliance details on a modal
							// page. Otherwise a compliance record with that status and the current
							// time is recorded directly, with no re-inspection.
							if (result.IsSuccess && insp.InspectionResult.ResultAction == UseInspectionResultAction.Comply && blnCodeViolationsExist != false)
							{
								if (insp.InspectionResult.AutoComplianceCodeViolationStatus.Code.Length == 0 || insp.InspectionResult.AutoComplianceCodeViolationStatus.Code.CompareTo(" ") == 0)
								{
									result = OpenModalWindow(PagePath + "/UseComplianceInfo.aspx", 500, 336, "Compliance Information");
									SaveStateValue("CurrentPage", "UseComplianceInfo.aspx");
									return result;
								}
								else
								{
									IInspectionCodeViolation complianceInfo = NewComponent<IInspectionCodeViolation>();
									if (complianceInfo != null)
									{
										complianceInfo.ViolationStatus.Code = insp.InspectionResult.AutoComplianceCodeViolationStatus.Code;
                                        complianceInfo.StatusDateTime = DateTime.Now;

										result = insp.RecordInspectionResult(null, complianceInfo);
                                        if (result.IsSuccess)
                                        {
                                            IsClean = true;
                                            SaveStateValue("Updated", true);
                                            
                                            if (curState.Equals("Save&Close"))
                                            {
                                                result = OnClose();
                                            }
                                            else
                                            {
                                                // On a plain save the window stays open: a success
                                                // message is shown and the code-violation grids in
                                                // child applets are reloaded.
                                                OpenMessageBox(this.LoadLocalString(loadString));
                                                result = ReloadInspectionsGrid();
                                            }
                                        }
                                    }
                                    else
                                    {
                                        result = OpenMessageBox("Cannot create InspectionCodeViolation Component");
                                    }
                                }
                            }
                            else if (result.IsSuccess)
                            {
                                result = insp.RecordInspectionResult();
                                if (result.IsSuccess)
                                {
                                    IsClean = true;
                                    SaveStateValue("Updated", true);
                                    
                                    if (curState.Equals("Save&Close"))
                                    {
                                        result += OnClose();
                                    }
                                    else
                                    {
                                        // The plain-save path here shows the message without
                                        // reloading the child grids.
                                        OpenMessageBox(this.LoadLocalString(loadString));
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Asks each child applet with the code-violation grid moniker to run its
        /// "ReloadInspectionsGrid" handler, through a context aimed at that child's applet id; the
        /// results of all calls are summed.
        /// </summary>
        public Result ReloadInspectionsGrid()
        {
            Result res = Result.Success;
            foreach (VisualDelegate del in this.ChildDelegates)
            {
                if (del.Moniker.Equals("Welririx.CDR.Use.UseInspCodeViolationGridApplet"))
                {
                    res += VisualApplet.CallEventProc(new VisualContext(this.VContext.InstanceId, VContext.Page, null, del.AppletID, del.Moniker, null, null), "ReloadInspectionsGrid", null, true);
                }
            }
            return res;
        }

        /// <summary>
        /// Opens the inspection popup with the single parameter true. A same-trip number of exactly
        /// 1 is cleared first, and any value that int.Parse rejects is cleared in the catch. The
        /// source control is saved so PopupClosed can fill it.
        /// </summary>
        public Result OnUseInspectionPopup()
        {
            Result result = Result.Success;
            object[] oPar = new object[] { true };
            try
            {
                object sameTripInspNo = GetControlValueContaining("ebSameTripInspNo");

                if (sameTripInspNo != null)
                {
                    if (Converter.CastToString(sameTripInspNo).Length > 0 && int.Parse(Converter.CastToString(sameTripInspNo)) == 1)
                    {
                        SetControlValueContaining("ebSameTripInspNo", "");
                    }
                }
            }
            catch 
            {
                SetControlValueContaining("ebSameTripInspNo", "");
            }

            VContext.Session[SessionPopupSource] = VContext.SourceID;

            result = CallChildApplet("Welririx.CDR.Use.UseInspectionPopupApplet", new EventDelegate(PopupClosed),
                                       oPar
                                       );
            return result;
        }

        /// <summary>
        /// Writes a popup's answer into the control recorded under SessionPopupSource. A GridState
        /// answer writes its selected key, and any other answer writes info[0] as text. The session
        /// key is removed in both cases, so a later close cannot reuse it. Null or empty info, or
        /// no stored source, changes nothing.
        /// </summary>
        public Result PopupClosed(params object[] info)
        {
            if (info != null && info.Length > 0 && info[0] is GridState)
            {
                if (VContext.Session[SessionPopupSource] != null)
                {
                    this.PerformToWindow = false;
                    string popupSource = (string)VContext.Session[SessionPopupSource];
                    VContext.Session.Remove(SessionPopupSource);

                    GridState gs = info[0] as GridState;

                    // A grid closed with no selected row still consumes the stored source, but
                    // writes no value.
                    if (gs.SelectedKey != null)
                        return SetControlValue(popupSource, Converter.CastToString(gs.SelectedKey));

                }
            }
            else if (info != null && info.Length > 0 && VContext.Session[SessionPopupSource] != null)
            {
                string popupSource = (string)VContext.Session[SessionPopupSource];
                VContext.Session.Remove(SessionPopupSource);

                SetControlValue(popupSource, info[0].ToString());
            }

            return Result.Success;
        }


        /// <summary>
        /// Opens the application viewer only for an application key above 1, with no close
        /// callback; the viewer's result is not checked.
        /// </summary>
        public Result OnApplicationViewer()
        {
            Result res = Result.Success;
            IInspection insp = (IInspection)CompList.GetByID(m_UseInspection);
            if (insp != null && insp.UseApplication.UseApplicationKey > 1)
                CallChildApplet("Welririx.CDR.Use.UseApplicationViewerApplet", null, insp.UseApplication.UseApplicationKey);
            
            return res;
        }


        /// <summary>
        /// Close Modal / Modeless
        /// </summary>
        public Result OnClose()
        {
            object[] retVal = new object[1];
            if (retVal != null) retVal[0] = (bool)GetStateValue("Updated");
            return CloseView(true, retVal);
        }

        #endregion

        #region Grid Data

        /// <summary>
        /// Finds a grid's state among the posted control values by exact ID or by a key containing
        /// "_" plus the ID; "x_gridApplicationDetails" matches "gridApplicationDetails". The
        /// value's type is compared by full name, the first match is returned, and null means no
        /// such grid was posted.
        /// </summary>
        private GridState FindGridState(string sGridID)
        {
            string sGridPostBack = "_" + sGridID;
            System.Collections.IDictionaryEnumerator dict = VContext.ControlValues.GetEnumerator();
            while (dict.MoveNext())
            {
                if (dict.Key.ToString() == sGridID || dict.Key.ToString().IndexOf(sGridPostBack) != -1)
                {
                    if (dict.Value.GetType().FullName == "Welririx.UI.Web.Controls.GridState")
                    {
                        return (GridState)dict.Value;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Close callback of the application detail applet opened by OnEditDetail; refreshes the
        /// application details grid when its state was posted.
        /// </summary>
        public Result UpdateDetailsGrid(params object[] val)
        {
            Result result = Result.Success;
            
            GridState gs = FindGridState("gridApplicationDetails");
            if (gs != null)
            {
                gs.Refresh(true);
            }

            return result;
        }

        /// <summary>
        /// Opens the detail-type popup for the application's type, passing true as a second
        /// parameter; DetailPopupClosed handles the answer.
        /// </summary>
        public Result OnAddDetail()
        {
            Result result = Result.Success;

            IUseApplication useApp = ((IInspection)CompList.GetByID(m_UseInspection)).UseApplication;
            if (useApp != null)
            {
                this.VContext.Session[SessionPopupSource] = this.VContext.SourceID;
                result = CallChildApplet("Welririx.CDR.Use.UseApplicationDetailsPopupApplet", new EventDelegate(DetailPopupClosed), useApp.ApplicationType.ApplicationTypeKey, true);
            }

            return result;
        }

        /// <summary>
        /// val[2] carries the chosen detail type key. A detail is added only when the application
        /// has none of that type yet, so choosing a type twice changes nothing. After a successful
        /// add the new detail joins the in-memory list and the grid refreshes.
        /// </summary>
        public Result DetailPopupClosed(params object[] val)
        {
            Result result = Result.Success;
            
            GridState gs = FindGridState("gridApplicationDetails");
            if (gs != null)
            {
                // Skips answers with fewer than three values or an empty key; a non-numeric key
                // would make int.Parse throw.
                if (val.Length > 2 && val[2].ToString().Length > 0)
                {
                    bool isExist = false;
                    int appDetTypeKey = int.Parse(val[2].ToString());

                    IUseApplication useApp = ((IInspection)CompList.GetByID(m_UseInspection)).UseApplication;

                    foreach (IApplicationDetail appDet in useApp.ApplicationDetails)
                    {
                        if (appDet.ApplicationDetailType.ApplicationDetailTypeKey == appDetTypeKey)
                        {
                            isExist = true;
                            break;
                        }
                    }

                    if (!isExist)
                    {
                        IApplicationDetail newAppDet = (IApplicationDetail)NewComponent("Welririx.CDR.Use.ApplicationDetail");

                        newAppDet.ApplicationDetailType.ApplicationDetailTypeKey = appDetTypeKey;
                        newAppDet.UseApplication.UseApplicationKey = useApp.UseApplicationKey;

                        result = newAppDet.AddApplicationDetail();
                        if (result.IsSuccess)
                        {
                            useApp.ApplicationDetails.Add(newAppDet);

                            gs.Refresh(true);
                        }
                    }
                }
            }
            
            return result;
        }
        
        /// <summary>
        /// Opens the application detail editor for the whole application; UpdateDetailsGrid
        /// refreshes the grid once it closes.
        /// </summary>
        public Result OnEditDetail()
        {
            Result result = Result.Success;
            IUseApplication useApp = ((IInspection)CompList.GetByID(m_UseInspection)).UseApplication;
            if (useApp != null)
            {
                CallChildApplet("Welririx.CDR.Use.UseApplicationDetailApplet", new EventDelegate(UpdateDetailsGrid), useApp);
            }
            return result;
        }
        
        /// <summary>
        /// Opens the inspection-detail-type popup for this inspection's key, passing true as a
        /// second parameter; OnInspectionDetailPopupClosed receives the answer.
        /// </summary>
        public Result OnAddInspectionDetail()
        {
            Result result = Result.Success;

            IInspection insp = (IInspection)CompList.GetByID(m_UseInspection);
            if (insp != null)
            {
                this.VContext.Session[SessionPopupSource] = this.VContext.SourceID;

                result = CallChildApplet(InspectionDetailsPopupAppletMoniker,  new EventDelegate(OnInspectionDetailPopupClosed), 
                                                insp.InspectionKey, true);
            }

            return result;
        }

        /// <summary>
        /// Works like DetailPopupClosed, but for inspection detail types on the current inspection;
        /// key 1, the popup's answer when no row is ticked, adds nothing either.
        /// </summary>
        public Result OnInspectionDetailPopupClosed(params object[] val)
        {
            Result result = Result.Success;
            
            GridState gs = FindGridState("gridInspectionDetails");
            if (gs != null)
            {
                // A key of "1" or less stops here; a key of "7" goes on to the duplicate check.
                if (val.Length > 2 && val[2].ToString().Length > 0 && int.Parse(val[2].ToString()) > 1)
                {
                    bool isExist = false;
                    int inspDetTypeKey = int.Parse(val[2].ToString());

                    IInspection insp = (IInspection)CompList.GetByID(m_UseInspection);

                    foreach (IInspectionDetail inspDet in insp.InspectionDetails)
                    {
                        if (inspDet.InspectionDetailType.InspectionDetailTypeKey == inspDetTypeKey)
                        {
                            isExist = true;
                            break;
                        }
                    }

                    if (!isExist)
                    {
                        IInspectionDetail newInspDet = (IInspectionDetail)NewComponent(InspectionDetailMoniker);

                        newInspDet.InspectionDetailType.InspectionDetailTypeKey = inspDetTypeKey;
                        newInspDet.Inspection.InspectionKey = insp.InspectionKey;

                        result = newInspDet.AddInspectionDetail();
                        if (result.IsSuccess)
                        {
                            insp.InspectionDetails.Add(newInspDet);

                            gs.Refresh(true);
                        }
                    }
                }
            }
            
            return result;
        }
        #endregion

        /// <summary>
        /// Sets the attachment control's view, delete and add rights. Each right needs both the
        /// type-based path and the status-code path; the non-short-circuit &amp; evaluates both
        /// checks. When the inspection is missing or any of the three codes is blank or only
        /// spaces, nothing is changed.
        /// </summary>
        private Result SetAccessOnAttachmentArea()
        {
            Result result = Result.Success;
            string apType = "";
            string inspType = "";
            string appStatus = "";
            IInspection insp = (IInspection)CompList.GetByID(m_UseInspection);
            if (insp != null)
            {
                apType = insp.UseApplication.ApplicationType.ApplicationType;
                inspType = insp.InspectionType.Code;
                appStatus = insp.UseApplication.UseApplicationStatus.Code;

            }

            if (!string.IsNullOrEmpty(apType.Trim()) && !string.IsNullOrEmpty(inspType.Trim()) && !string.IsNullOrEmpty(appStatus.Trim()))
            {
                bool showAttachmentArea = CurrentUser.HasAccess(new string[] { "CDR", "Use", "Application Types", apType, "Inspection", inspType, "Record Inspection Results", "View Attachments", "View Attachments" }) &
                                            CurrentUser.HasAccess(new string[] { "CDR", "Use", "Status Codes", "Inspection", "Record Inspection Results", "View Attachments", "View", "Status", appStatus });

                bool CanDelete = CurrentUser.HasAccess(new string[] { "CDR", "Use", "Application Types", apType, "Inspection", inspType, "Record Inspection Results", "View Attachments", "Delete" }) &
                                            CurrentUser.HasAccess(new string[] { "CDR", "Use", "Status Codes", "Inspection", "Record Inspection Results", "View Attachments", "Delete", "Status", appStatus });
                
                bool CanAdd = CurrentUser.HasAccess(new string[] { "CDR", "Use", "Application Types", apType, "Inspection", inspType, "Record Inspection Results", "View Attachments", "Add" }) &
                                            CurrentUser.HasAccess(new string[] { "CDR", "Use", "Status Codes", "Inspection", "Record Inspection Results", "View Attachments", "Add", "Status", appStatus });

                AttachmentsCtl attCtl = (AttachmentsCtl)FindControl(GetDecoratedName("AttachmentsCtl1"));
                if (attCtl != null)
                {
                    // Access ids of 0 grant and -1 deny; an inspection type the user may view but
                    // not change gets 0 for view and -1 for add and delete.
                    attCtl.ViewAccessId = showAttachmentArea?0:-1;
                    attCtl.DeleteAccessId = CanDelete ? 0 : -1;
                    attCtl.AddAccessId = CanAdd ? 0 : -1;
                }
                else
                {
                    // When the control is not in this request's control tree, the same three
                    // rights are sent to the client as attributes, and the control's button access
                    // is refreshed there.
                    result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("AttachmentsCtl1"), "CanView", showAttachmentArea));
					result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("AttachmentsCtl1"), "CanDelete", CanDelete));
					result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("AttachmentsCtl1"), "CanAdd", CanAdd));
                    
                    result += Page.AddCommand(new CmdInvokeMethod(GetDecoratedName("AttachmentsCtl1"), "RefreshButtonAccess"));
                }
            }

            return result;
        }

		/// <summary>
		/// Same two-path rights as the attachment area, applied to the application details grid.
		/// When the grid control exists, its access ids are set. Otherwise the posted grid state
		/// takes add and delete, and the grid's "_Outer" wrapper is shown or hidden for the view
		/// right.
		/// </summary>
		private Result SetAccessOnApplicationDetailArea()
		{
			Result result = Result.Success;
			string apType = "";
			string inspType = "";
			string appStatus =  "";
			IInspection insp = (IInspection)CompList.GetByID(m_UseInspection);
			if (insp != null)
			{
				apType = insp.UseApplication.ApplicationType.ApplicationType;
				inspType = insp.InspectionType.Code;
				appStatus = insp.UseApplication.UseApplicationStatus.Code;
			}

			if (!string.IsNullOrEmpty(apType.Trim()) && !string.IsNullOrEmpty(inspType.Trim()) && !string.IsNullOrEmpty(appStatus.Trim()))
			{
				bool showApplicationDetailArea = CurrentUser.HasAccess(new string[] { "CDR", "Use", "Application Types", apType, "Inspection", inspType, "Record Inspection Results", "View Application Details", "View Application Details" }) &
												CurrentUser.HasAccess(new string[] { "CDR", "Use", "Status Codes", "Inspection", "Record Inspection Results", "View Application Details", "View", "Status", appStatus });

				bool CanDelete = CurrentUser.HasAccess(new string[] { "CDR", "Use", "Application Types", apType, "Inspection", inspType, "Record Inspection Results", "View Application Details", "Delete" }) &
											CurrentUser.HasAccess(new string[] { "CDR", "Use", "Status Codes", "Inspection", "Record Inspection Results", "View Application Details", "Delete", "Status", appStatus });
                
				bool CanAdd = CurrentUser.HasAccess(new string[] { "CDR", "Use", "Application Types", apType, "Inspection", inspType, "Record Inspection Results", "View Application Details", "Add" }) &
											CurrentUser.HasAccess(new string[] { "CDR", "Use", "Status Codes", "Inspection", "Record Inspection Results", "View Application Details", "Add", "Status", appStatus });
                
                string gridId = "gridApplicationDetails";

                Grid appDetailsGrid = (Grid)FindControl(GetDecoratedName(gridId));
                if (appDetailsGrid != null)
                {
                    appDetailsGrid.ViewAccessID = showApplicationDetailArea ? 0 : -1;
					appDetailsGrid.DeleteAccessID = CanDelete ? 0 : -1;
					appDetailsGrid.AddAccessID = CanAdd ? 0 : -1;
                }
                else       
                {
                    // Nothing is changed when neither the control nor its posted state is present,
                    // so the grid keeps its earlier rights.
                    GridState appDetailsGrids = GetControlValueContaining<GridState>(GetDecoratedName(gridId));
                    if (appDetailsGrids != null)
                    {
                        appDetailsGrids.CanDelete = CanDelete;
                        appDetailsGrids.CanAdd = CanAdd;
                        result += ShowControl(GetDecoratedName(gridId) + "_Outer", showApplicationDetailArea);
                    }
                }
            }
			return result;
		}

        /// <summary>
        /// Mirrors SetAccessOnApplicationDetailArea for the inspection details grid, with the "View
        /// Inspection Details" rights.
        /// </summary>
        private Result SetAccessOnInspectionDetailArea()
        {
            Result result = Result.Success;
			string apType = "";
			string inspType = "";
			string appStatus = "";
			IInspection insp = (IInspection)CompList.GetByID(m_UseInspection);
			if (insp != null)
			{
				apType = insp.UseApplication.ApplicationType.ApplicationType;
				inspType = insp.InspectionType.Code;
				appStatus = insp.UseApplication.UseApplicationStatus.Code;
			}

			if (!string.IsNullOrEmpty(apType.Trim()) && !string.IsNullOrEmpty(inspType.Trim()) && !string.IsNullOrEmpty(appStatus.Trim()))
			{
				bool showInspectionDetailArea = CurrentUser.HasAccess(new string[] { "CDR", "Use", "Application Types", apType, "Inspection", inspType, "Record Inspection Results", "View Inspection Details", "View Inspection Details" }) &
												CurrentUser.HasAccess(new string[] { "CDR", "Use", "Status Codes", "Inspection", "Record Inspection Results", "View Inspection Details", "View", "Status", appStatus });

				bool CanDelete = CurrentUser.HasAccess(new string[] { "CDR", "Use", "Application Types", apType, "Inspection", inspType, "Record Inspection Results", "View Inspection Details", "Delete" }) &
											CurrentUser.HasAccess(new string[] { "CDR", "Use", "Status Codes", "Inspection", "Record Inspection Results", "View Inspection Details", "Delete", "Status", appStatus });
                
				bool CanAdd = CurrentUser.HasAccess(new string[] { "CDR", "Use", "Application Types", apType, "Inspection", inspType, "Record Inspection Results", "View Inspection Details", "Add" }) &
											CurrentUser.HasAccess(new string[] { "CDR", "Use", "Status Codes", "Inspection", "Record Inspection Results", "View Inspection Details", "Add", "Status", appStatus });

                string gridName = "gridInspectionDetails";
                Grid insDetailsGrid = (Grid)FindControl(GetDecoratedName(gridName));
                if (insDetailsGrid != null)
                {
                    insDetailsGrid.ViewAccessID = showInspectionDetailArea ? 0 : -1;
					insDetailsGrid.DeleteAccessID = CanDelete ? 0 : -1;
					insDetailsGrid.AddAccessID = CanAdd ? 0 : -1;
                }
                else
                {
                    GridState insDetailsGrids = GetControlValueContaining<GridState>(GetDecoratedName(gridName));
                    if (insDetailsGrids != null)
                    {
                        insDetailsGrids.CanDelete = CanDelete;
                        insDetailsGrids.CanAdd = CanAdd;
                        result += ShowControl(GetDecoratedName(gridName) + "_Outer", showInspectionDetailArea);
                    }
                }
            }
			return result;
        }

        /// <summary>
        /// Tabs are recomputed only when the application/inspection type pair differs from the
        /// stored one; the save buttons then, and whenever another inspection is shown, follow the
        /// record right.
        /// </summary>
        private Result SetAccessFromInspectionType(bool cameFromNextPrevious)
        {
            Result result = Result.Success;

            IInspection insp = (IInspection)CompList.GetByID(m_UseInspection);
            if (insp != null)
            {
                // The application type comes from the inspection type here, while the area access
                // methods read it from the application.
                string strApp = insp.InspectionType.ApplicationType.ApplicationType;
                string strInsp = insp.InspectionType.Code;

                // The getter returns "" rather than null, so the comparison decides: a stored ""
                // against "Res/Final" counts as a change.
                bool typeChanged = CurrentInspType == null || CurrentInspType != strApp + "/" + strInsp;
                if (typeChanged)
                {
                    CurrentInspType = strApp + "/" + strInsp;

                    result += SetAccessOnTabPanes(strApp, strInsp);
                }
                if (typeChanged || cameFromNextPrevious)
                {
                    // The save buttons stay enabled only when the user has the record right for
                    // this type pair together with the view right for the application's current
                    // status.
                    string inspecAccPath = "CDR/Use/Application Types/" + strApp + "/Inspection/" + strInsp +
                                          "/Record Inspection Results/Record Inspection Results";

                    string inspecStatAccPath = "CDR/Use/Status Codes/Inspection/Record Inspection Results/View/Status/" + insp.UseApplication.UseApplicationStatus.Code;

                    bool noAccToSaveBtn = !CurrentUser.HaveAccRight(inspecAccPath, inspecStatAccPath);

                    DisableSaveButton(noAccToSaveBtn);
                }
            }
            return result;
        }

        private Result SetAccessOnTabSwap()
        {
            return Result.Success;
        }

        private Result SetAccessGridItems(string apType, string inspType)
        {
            return Result.Success;
        }

        private Result SetAccessGridItemsInOnLoad(string apType, string inspType)
        {
            return Result.Success;
        }

        /// <summary>
        /// Shows or hides six tabs of the "tpResultInfo" pane, each requiring both a type path and
        /// a status path. With types "A" and "B" the log check reads "CDR/Use/Application
        /// Types/A/Inspection/B/Record Inspection Results/View Log/View Log/View Log". Results of
        /// the queued commands are summed.
        /// </summary>
        private Result SetAccessOnTabPanes(string apType, string inspType)
        {
            Result result = Result.Success;
            bool canView;

            string accessPath = "CDR/Use/Application Types/" + apType + "/Inspection/" + inspType + "/Record Inspection Results/";

            IUseApplication useApp = ((IInspection)CompList.GetByID(m_UseInspection)).UseApplication;

            canView = CurrentUser.HaveAccRight(accessPath + "View Inspection Details/View Inspection Details", "CDR/Use/Status Codes/Inspection/Record Inspection Results/View Inspection Details/View/Status/" + useApp.UseApplicationStatus.Code);
            result += this.Page.AddCommand(new CmdShowTab("tpResultInfo", "tpgApplViewer9", canView));

            canView = CurrentUser.HaveAccRight(accessPath + "View Application Details/View Application Details", "CDR/Use/Status Codes/Inspection/Record Inspection Results/View Application Details/View/Status/" + useApp.UseApplicationStatus.Code);
            result += this.Page.AddCommand(new CmdShowTab("tpResultInfo", "tpgApplViewer8", canView));

			canView = CurrentUser.HaveAccRight(accessPath + "View Attachments/View Attachments", "CDR/Use/Status Codes/Inspection/Record Inspection Results/View Attachments/View/Status/" + useApp.UseApplicationStatus.Code);
            result += this.Page.AddCommand(new CmdShowTab("tpResultInfo", "tpgAttachments", canView));

			canView = CurrentUser.HaveAccRight(accessPath + "View Conditions/View Conditions/View Conditions", "CDR/Use/Status Codes/Inspection/Record Inspection Results/View Conditions/View Conditions/View/Status/" + useApp.UseApplicationStatus.Code);
			result += this.Page.AddCommand(new CmdShowTab("tpResultInfo", "tpgConditions", canView));

            canView = CurrentUser.HaveAccRight(accessPath + "View Log/View Log/View Log", "CDR/Use/Status Codes/Inspection/Record Inspection Results/View Log/View Log/View/Status/" + useApp.UseApplicationStatus.Code);
			result += this.Page.AddCommand(new CmdShowTab("tpResultInfo", "tpgLog", canView));

			canView = CurrentUser.HaveAccRight(accessPath + "View Code Violations/View Code Violations/View Code Violations", "CDR/Use/Status Codes/Inspection/Record Inspection Results/View Code Violations/View Code Violations/View/Status/" + useApp.UseApplicationStatus.Code);

			result += this.Page.AddCommand(new CmdShowTab("tpResultInfo", "tpgCodeViolations", canView));

            return result;
        }

    }
}
