/*
 * Runs a group screen that records one inspection result across several inspections at once.
 * InitView loads the inspections by key into a shared collection and opens the group page.
 * OnInspectionSave applies the result entered on the anchor "Inspection" component to every
 * inspection in that collection, or opens a reinspection or compliance modal page first and
 * returns. The modal OK handlers set the "Updated" state and close the modal view with the name
 * "SaveInspection", and SaveInspection then records the result together with the reinspection and
 * compliance components. Every handler finds its components through string IDs in CompList, which
 * SetDefaultValues fills. The "CurrentPage" state value tells InitialLoad which page is loading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Web;
using System.Web.UI;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Core.Business;
using Welririx.Core.AccessControl;
using Welririx.Resources;
using Welririx.CDR;

namespace Welririx.CDR.Use
{
    /// <summary>
    /// Child applet whose components live in CompList and whose page flags live in applet state, so
    /// each postback handler rebuilds its working set from those two stores rather than from
    /// fields.
    /// </summary>
    public class UseInspectionRecordResultGroupApplet : ChildVisualApplet
    {
        /// <summary>
        /// Monikers passed to NewComponent; each names the component type that is created, not an
        /// instance.
        /// </summary>
        private const string INSPECTIONCOLLECTIONMONIKER = "Welririx.CDR.Use.InspectionCollection";
        private const string INSPECTIONMONIKER = "Welririx.CDR.Use.Inspection";
        private const string INSPECTIONCODEVIOLATIONMONIKER = "Welririx.CDR.Use.InspectionCodeViolation";
        private const string INSPECTIONCODEVIOLATIONCOLLECTIONMONIKER = "Welririx.CDR.Use.InspectionCodeViolationCollection";
        /// <summary>
        /// CompList IDs. Every lookup through CompList.GetByID must use the same constant that
        /// SetDefaultValues registered the component under, or the lookup finds nothing and the
        /// handler quietly does no work.
        /// </summary>
        private const string m_INSPECTION = "Inspection";
        private const string m_INSPECTIONS = "Inspections";
        private const string m_USEREINSPECTION = "ReInspection";
        /// <summary>
        /// The single code violation component registered under this ID carries the compliance
        /// information that SaveInspection passes to RecordInspectionResult.
        /// </summary>
        private const string m_USECOMPLIANCEINFO = "InspectionCodeViolation";
        /// <summary>
        /// The collection under this ID holds only open code violations, and
        /// LoadCodeViolationCollection rebuilds it each time it runs.
        /// </summary>
        private const string m_USEINSPECTIONCODEVIOLATIONINFO = "InspectionCodeViolationCollection";

        /// <summary>
        /// State key for whether any result was saved. SetDefaultValues sets it to false, the save
        /// paths set it to true, and OnCancelClick and CloseGroupView pass it on when the view
        /// closes.
        /// </summary>
        private const string UPDATED = "Updated";
        
        #region ConstructorMethods
        
        public UseInspectionRecordResultGroupApplet()
            : base()
        {
        }

        #endregion

        #region Helper Methods
        /// <summary>
        /// Session key for the ID of the control that opened a popup. The applet instance ID is
        /// part of the key, so two open instances of this applet do not overwrite each other's
        /// popup source.
        /// </summary>
        protected string SessionPopupSource
        {
            get
            {
                return VContext.InstanceId + "_SOURCE";
            }
        }

        /// <summary>
        /// Whether the open-violation grid should be shown. LoadCodeViolationCollection writes it
        /// before InitialLoad reads it.
        /// </summary>
        private bool DisplayViolations
        {
            get { return (bool)GetStateValue("bViolations"); }
            set { SaveStateValue("bViolations", value); }
        }
        #endregion

        #region State Management
        /// <summary>
        /// Overrides code in the Applet class based class 
        /// to get the information from the stateserver 
        /// </summary>
        /// <returns></returns>
        protected override Result RetrieveStateSettings()
        {
            // Adds nothing of its own. All state retrieval is done by the base class.
            return base.RetrieveStateSettings();
        }

        /// <summary>
        /// Overrides the code in the Applet base class to 
        /// remove keys from the session,
        /// Called when the applet is closed.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            // The base cleanup runs first, then the keys this applet added to state and session
            // are removed, so a later instance does not see a stale page name, Updated flag or
            // popup source.
            base.CleanUpStateSettings();
            // Clear out applet state which is not in Applet.aspx.cs
            ClearStateValue("bViolations");
            ClearStateValue("CurrentPage");
            ClearStateValue(UPDATED);
            VContext.Session.Remove(SessionPopupSource);
        }
        #endregion


        #region Private Methods

        /// <summary>
        /// Queues a client command that sets the disabled state of the nbSave button inside the
        /// nbInspectionResults toolbar. The command result is merged into the returned Result.
        /// </summary>
        private Result DisableSaveButton(bool Disable)
        {
            Result r = Result.Success;

            r += this.Page.AddCommand(new CmdSetInternalButtonDisabled("nbInspectionResults", "nbSave", Disable));

            return r;
        }
        /// <summary>
        /// Registers the five working components only when base initialisation succeeded. A
        /// component that fails to be created is not registered, and later handlers check for null
        /// and skip their work.
        /// </summary>
        protected override Result SetDefaultValues()
        {
            Result r = Result.Success;
            // The base defaults must be set before this applet adds its own components and flags.
            r += base.SetDefaultValues();
            if (r.IsSuccess)
            {   
                SaveStateValue(UPDATED, false);   
                // This collection starts empty. InitView fills it, and every record and access
                // check runs over its members.
                IInspectionCollection colInspections = (IInspectionCollection)NewComponent(INSPECTIONCOLLECTIONMONIKER);
                if (colInspections != null)
                {
                    CompList.Add(colInspections, m_INSPECTIONS);
                }
                // The anchor inspection. The page binds the chosen result code, inspector and
                // partial flag to it, and those values are then copied onto each grouped
                // inspection.
                IInspection inspection = (IInspection)NewComponent(INSPECTIONMONIKER);
                if (inspection != null)
                {
                    CompList.Add(inspection, m_INSPECTION);
                }
                // The reinspection and the two violation components are created through
                // ServerApplication with CurrentUser. The two inspection components above use the
                // applet's NewComponent.
                IInspection userReInspection = (IInspection)ServerApplication.NewComponent(INSPECTIONMONIKER, null, CurrentUser);
                if (userReInspection != null)
                {
                    CompList.Add(userReInspection, m_USEREINSPECTION);
                }

                IInspectionCodeViolation userInspCodeViolation = (IInspectionCodeViolation)ServerApplication.NewComponent(INSPECTIONCODEVIOLATIONMONIKER, null, CurrentUser);
                if (userInspCodeViolation != null)
                {
                    CompList.Add(userInspCodeViolation, m_USECOMPLIANCEINFO);
                }

                IInspectionCodeViolationCollection userInspCodeViolations = (IInspectionCodeViolationCollection)ServerApplication.NewComponent(INSPECTIONCODEVIOLATIONCOLLECTIONMONIKER, null, CurrentUser);
                if (userInspCodeViolations != null)
                {
                    CompList.Add(userInspCodeViolations, m_USEINSPECTIONCODEVIOLATIONINFO);
                }
            }
            return r;
        }

        /// <summary>
        /// Converts each key with Converter.CastToInt and passes the array to the int overload, so
        /// both overloads do the same work.
        /// </summary>
        public Result InitView(object[] InspectionKeys)
        {
            IList<int> KeyList = new List<int>();
            foreach (object value in InspectionKeys)
            {
                KeyList.Add(Converter.CastToInt(value));
            }
            return InitView(KeyList.ToArray());
        }

        /// <summary>
        /// Loads each key into a new inspection and adds it to the collection. It stops at the
        /// first key that fails to load or has no data, and shows "LoadFailedMSG" formatted with
        /// that key. For example, with keys {101, 102}, if 101 loads and 102 is not found, then 101
        /// stays in the collection, a message names 102, and the group window is not opened.
        /// Exceptions are shown in an error box and the current Result is returned.
        /// </summary>
        public Result InitView(int[] InspectionKeys)
        {
            Result r = Result.Success;
            try
            {
                IInspectionCollection inspections = (IInspectionCollection)CompList.GetByID(m_INSPECTIONS);
                IInspection inspection = (IInspection)CompList.GetByID(m_INSPECTION);
                bool bNoErrors = true;
                // Both components must exist. If either is missing, nothing is loaded and the
                // Success result is returned.
                if (inspections != null && inspection != null)
                {
                    // Keys are added to whatever the collection already holds, because the
                    // collection is not cleared here.
                    for (int i = 0; i < InspectionKeys.Length; i++)
                    {
                        IInspection current = (IInspection)NewComponent(INSPECTIONMONIKER);
                        if (current != null)
                        {
                            current.InspectionKey = InspectionKeys[i];
                            // r is reassigned on each load rather than merged, so after the loop
                            // it reflects the latest load and anything added after it.
                            r = current.LoadByKey();
                            if (!r.IsSuccess || r.IsNoDataFound)
                            {
                                string sError = NullDefault.StringDefault;
                                r += ServerApplication.Strings.LoadLocalString(ref sError, this, "LoadFailedMSG");
                                // If the message text itself cannot be loaded, this key is skipped
                                // without a message and the loop moves on to the next key.
                                if (!r.IsSuccess)
                                {
                                    continue;
                                }
                                sError = string.Format(sError, InspectionKeys[i].ToString());
                                OpenMessageBox(sError, CmdShowMessageBox.MessageBoxType.Exclamation);
                                bNoErrors = false;
                                break;
                            }
                            r += inspections.Add(current);
                        }
                    }

                    if (r.IsSuccess)
                    {
                        if (bNoErrors)
                        {
                            // CurrentPage must be saved before the window opens, because
                            // InitialLoad compares it with this page name to decide whether to
                            // build the violation grid.
                            SaveStateValue("CurrentPage", "UseInspectionRecordResultGroup.aspx");
                            r = OpenWindow(PagePath + "/UseInspectionRecordResultGroup.aspx", 800, 586);
                        }
                    }
                }
            }
            catch (System.Exception Exec)
            {
                OpenErrorBox(Exec);
            }
            return r;
        }



        /// <summary>
        /// Disables Save only when no inspection in the group has both rights: the type-specific
        /// right "Record Inspection Results" and the right for the application's current status
        /// code. For example, if one of three inspections has both rights, then bDisableSave
        /// becomes false and Save stays enabled. An empty collection leaves Save disabled. The
        /// returned Result is always Success, because the result of DisableSaveButton is not kept.
        /// </summary>
        private Result SetAccessFromInspectionType()
        {
            Result r = Result.Success;

            IInspectionCollection inspections = (IInspectionCollection)CompList.GetByID(m_INSPECTIONS);
            if (inspections != null)
            {
                bool bDisableSave = true;
                foreach (IInspection inspection in inspections)
                {
                    string sAppTypeName = inspection.InspectionType.ApplicationType.ApplicationType;
                    string sInspTypeName = inspection.InspectionType.Code;

                    // Once bDisableSave is false it stays false, so a single inspection with both
                    // rights keeps Save enabled for the whole group.
                    bDisableSave = bDisableSave
                        && (
                        // Check access rights for this inspection type
                        !CurrentUser.HasAccess(new string[] { "CDR", "Use", "Application Types", sAppTypeName, m_INSPECTION, sInspTypeName, "Record Inspection Results", "Record Inspection Results" })
                        // Check access rights based on status
                        || !CurrentUser.HasAccess(new string[] { "CDR", "Use", "Status Codes", m_INSPECTION, "Record Inspection Results", "View", "Status", inspection.UseApplication.UseApplicationStatus.Code }));
                }
                // The save button is set only when the collection exists. Without it, the button
                // keeps its current state.
                DisableSaveButton(bDisableSave);
            }
            return r;
        }
        #endregion

        /// <summary>
        /// On the group page itself, loads the open violations and swaps either the violation grid
        /// or the no-violation control into uccSwap. On every page the save-button access rule is
        /// then applied. When CurrentPage names one of the modal pages, no swap is done.
        /// </summary>
        protected override Result InitialLoad()
        {
            Result r = Result.Success;

            string page = "";
            page = (string)GetStateValue("CurrentPage");

            //need to change swap view for grid after Reinspection on the anchor page occurred
            if (page.Length > 0 && page.CompareTo("UseInspectionRecordResultGroup.aspx") == 0)
            {
                // No editing controls are validated on the group page.
                PageValidationMode = Welririx.UI.Web.PageValidationMode.NoEditingControls;
                // This call sets DisplayViolations, which the check that follows reads, so it has
                // to run before the swap.
                r += LoadCodeViolationCollection();
                if (r.IsSuccess)
                {
                    if (DisplayViolations)
                    {
                        CmdSwapView swap;
                        SwapView("uccSwap", PagePath + "/UseInspCodeViolationGrid.ascx", out swap);     
                    }
                    else
                    {
                        CmdSwapView swap;
                        SwapView("uccSwap", PagePath + "/NoUseInspCodeViolationGrid.ascx", out swap); 
                    }
                    
                }
            }
            r += SetAccessFromInspectionType();
            return r;
        }

        #region Event Methods

        /// <summary>
        /// Opens the result-code popup. The popup gets a new InspectionResult whose code is copied
        /// from the control whose name contains "ebInspResult", plus the grouped inspections. The
        /// calling control's ID is saved in the session so that PopupClosed can write the chosen
        /// key back into that control.
        /// </summary>
        public Result OnResultCodePopup()
        {
            Result r = Result.Success;

            IInspectionCollection colInspections = (IInspectionCollection)CompList.GetByID(m_INSPECTIONS);

            IInspectionResult userResultCode = (IInspectionResult)ServerApplication.NewComponent("Welririx.CDR.Use.InspectionResult", null, CurrentUser);
            if (userResultCode != null)
            {
                userResultCode.Code = (string)GetControlValueContaining("ebInspResult");
            }
            VContext.Session[SessionPopupSource] = VContext.SourceID;
            r = CallChildApplet("Welririx.CDR.Use.UseInspectionResultCodePopupApplet", new EventDelegate(PopupClosed), userResultCode , colInspections);
            return r;
        }

        /// <summary>
        /// Saves the anchor's result for the group after server validation. An inspected-by
        /// employee who is not an inspector stops the save with a field message. A blank result
        /// code, or one that is a single space, does nothing and returns Success. Reinspect,
        /// partial and some Fail results open a modal page and return early. Otherwise each
        /// inspection whose type allows the result code and whose rights check passes is recorded.
        /// The others are reported, and the group view is closed with Updated set to true.
        /// </summary>
        public Result OnInspectionSave()
        {
            Result r = Result.Success;

            //SERvER VALIDATION!!
            if(ValidatePageControls())
            {
                // A HashSet is used so that each key without rights appears only once in the
                // message.
                HashSet<string> sInspKeysWMissingRights = new HashSet<string>();
                string sViolationKeys = string.Empty;
                string sCircumvented = string.Empty;
                bool bHasInaccessibleRecord = false;
                bool bNoErrors = false;

                IInspectionCollection inspections = (IInspectionCollection)CompList.GetByID(m_INSPECTIONS);
                IInspection inspection = (IInspection)CompList.GetByID(m_INSPECTION);

                if (inspection != null && inspections != null)
                {
                     //ensure the chosen inspector is actually an inspector:
                    if (inspection.InspectedBy.EmployeeID != null && inspection.InspectedBy.EmployeeID.Length > 0 && inspection.InspectedBy.EmployeeID.CompareTo(" ") != 0 && !inspection.InspectedBy.IsInspector)
                    {
                        //not an inspector so stop!
                        r += DisplayMessage("NotAnInspector", GetDecoratedName("ebInspBy"));
                    }
                    else
                    {
                        // ResultBy is stamped on every inspection before any branch is taken,
                        // including the branches that leave for a modal page, so SaveInspection
                        // later finds it already set.
                        foreach (IInspection current in inspections)
                        {
                            //set it separately because I've seen where the circumventing action wasn't setting it otherwise, so do it here first
                            current.ResultBy.EmployeeID = CurrentUser.Employee.EmployeeID;
                        }

                        bNoErrors = false;
                        bool bManageUseCode = false;

                        //now get the action
                  
                        if (inspection.InspectionResult.Code.Length > 0 && inspection.InspectionResult.Code.CompareTo(" ") != 0)
                        {
                            bNoErrors = true;
                            #region Check for partial

                            // Partial is only checked when the chosen result asks for it. Then the
                            // anchor's flag, or any grouped inspection flagged partial, marks the
                            // whole save as partial.
                            bool bPartial = false;
                            if (inspection.InspectionResult.CheckForPartial)
                            {
                                if (inspection.IsPartial)
                                {
                                    bPartial = true;
                                }
                                else
                                {
                                    foreach (IInspection current in inspections)
                                    {
                                        if (current.IsPartial)
                                        {
                                            bPartial = true;
                                            break;
                                        }
                                    }
                                }
                            }
                            #endregion
                            // A Reinspect action or a partial result always opens a modal page and
                            // returns here. The recording then happens later, in the modal page's
                            // OK handler and SaveInspection.
                            if ((inspection.InspectionResult.ResultAction == UseInspectionResultAction.Reinspect) || bPartial)
                            {
                                //if there are violations, display the popup to allow reset of status
                                foreach (IInspection current in inspections)
                                {
                                    if (current.GetOpenCodeViolationCount() > 0)
                                    {
                                        bManageUseCode = true;
                                        break;
                                    }
                                }
                                // Because this branch is entered only for Reinspect or partial,
                                // the compliance variant of the reinspection page opens only for a
                                // partial Fail result that has a blank auto-compliance status and
                                // at least one open violation. Every other case here opens
                                // UseReInspection.aspx.
                                if (inspection.InspectionResult.ResultAction == UseInspectionResultAction.Fail && String.IsNullOrEmpty(inspection.InspectionResult.AutoComplianceCodeViolationStatus.Code.Trim()) && bManageUseCode != false)
                                {
                                    r = OpenModalWindow(this.PagePath + "/UseComplianceInfoReInspection.aspx", 700, 636, "Reschedule Inspection");
                                    // The page name is saved after the modal window command is
                                    // queued. InitialLoad of the modal page reads it and finds
                                    // that it is not the group page.
                                    SaveStateValue("CurrentPage", "UseComplianceInfoReInspection.aspx");
                                }
                                else
                                {
                                    r = OpenModalWindow(this.PagePath + "/UseReInspection.aspx", 700, 636, "Reschedule Inspection");
                                    SaveStateValue("CurrentPage", "UseReInspection.aspx");
                                }
                                //DO NOT proceed with any more action. Allow PopUp to determine next step.
                                return r;
                            }
                            else if (inspection.InspectionResult.ResultAction == UseInspectionResultAction.Fail)
                            {
                                //Check if violations are present
                                foreach (IInspection current in inspections)
                                {
                                    if (current.GetOpenCodeViolationCount() > 0)
                                    {
                                        bManageUseCode = true;
                                        break;
                                    }
                                }

                                // A Fail result with open violations goes to the compliance popup
                                // only when the result sets no automatic compliance status. When
                                // it does set one, the code falls through with bNoErrors still
                                // true from above and records directly.
                                if (bManageUseCode)
                                {
                                    //if action is updateComply, then the cod violation status must be updated
                                    if (inspection.InspectionResult.AutoComplianceCodeViolationStatus.Code.Length == 0 || inspection.InspectionResult.AutoComplianceCodeViolationStatus.Code.CompareTo(" ") == 0)
                                    {
                                        //popup UseComplianceInfo.aspx
                                        r += OpenModalWindow(this.PagePath + "/UseComplianceInfo.aspx", 500, 336, "Compliance Information");
                                        SaveStateValue("CurrentPage", "UseComplianceInfo.aspx");
                                        
                                        //DO NOT proceed with any more action. Allow PopUp to determine next step.
                                        return r;
                                    }
                                }
                                else
                                {
                                    bNoErrors = true;
                                }
                            }                                    
                            else
                            {
                                bNoErrors = true;
                            }

                            if (bNoErrors)
                            {                                        
                                sViolationKeys = "";
                                sCircumvented = "";
                                //record the result for all the inspections (if we don't set it for all, only the first one would get recorded because it's the first
                                //one and then we are finished, need to check case were they only owned by the anchor, but thats the prob were not using collections
                                foreach (IInspection current in inspections)
                                {
                                    // Recursive processing is switched on before recording, for
                                    // each inspection in the group.
                                    current.ProcessCollectionsRecursively = true;
                                    #region check for circumvention, if missing it just don't record it not show error cuz then you couldn't ever use that rule
                                    // An inspection whose type does not allow this result code is
                                    // not recorded. Its key is added to sViolationKeys, padded
                                    // with spaces; for example, keys 7 and 9 give " 7  9 ".
                                    if (CDRUtils.ValidateFilterCode(CDRProductFamily.Use, CDRFilterCodeGroupType.InspectionTypeResultSearch, current.InspectionType.InspectionTypeKey, inspection.InspectionResult.Code, CurrentUser))
                                    {
                                        //check if the user has access to the inspection type
                                        string sAppTypeName = current.InspectionType.ApplicationType.ApplicationType;
                                        string sInspTypeName = current.InspectionType.Code;
                                        // The same two rights that SetAccessFromInspectionType
                                        // checks are checked again for each inspection. Save may
                                        // be enabled by a different inspection in the group than
                                        // this one.
                                        if (!CurrentUser.HasAccess(new string[] { "CDR", "Use", "Application Types", sAppTypeName, m_INSPECTION, sInspTypeName, "Record Inspection Results", "Record Inspection Results" }) || !CurrentUser.HasAccess(new string[] { "CDR", "Use", "Status Codes", m_INSPECTION, "Record Inspection Results", "View", "Status", current.UseApplication.UseApplicationStatus.Code }))
                                        {
                                            sInspKeysWMissingRights.Add(current.InspectionKey.ToString());
                                            bHasInaccessibleRecord = true;
                                            // An inspection without rights is skipped without
                                            // changing r, so the remaining inspections are still
                                            // recorded.
                                            continue;
                                        }

                                        // The anchor carries the result. No compliance info or
                                        // reinspection is passed on this path, and both flags are
                                        // false.
                                        r = current.RecordInspectionResult(inspection, null, null, false, false);                                                
                                        if (r.IsSuccess == false)
                                        {
                                            // The first failed record stops the loop. Inspections
                                            // already recorded are not undone here.
                                            break;
                                        }
                                    }
                                    #endregion
                                    else
                                    {
                                        sViolationKeys += " " + current.InspectionKey + " ";
                                    }
                                }

                                // The insufficient-rights message is shown even if a record
                                // failed, and its result is not added to r.
                                if (bHasInaccessibleRecord)
                                {
                                    string[] missingInspKeys = new string[sInspKeysWMissingRights.Count];
                                    sInspKeysWMissingRights.CopyTo(missingInspKeys);
                                    OpenMessageBox(LoadLocalString("RecordResultsInsufficientAccessRights", string.Join(", ", missingInspKeys)));
                                }

                                #region check for journal entries
                                // Results that were not allowed are reported only when every
                                // record succeeded. "NotRecordGroup" is formatted with the result
                                // code and the padded key list.
                                if (r.IsSuccess)
                                {
                                    if (sViolationKeys != "" || sCircumvented != "")
                                    {
                                        //if this is an anchor then record results message pops up only here. So only popup a message if null
                                        string sMsgID = "NotScheduleGroup";
                                        string recordResultCircumvented = LoadLocalString(sMsgID);
                                        sMsgID = "NotRecordGroup";
                                        string sMsg = LoadLocalString(sMsgID);
                                        string sMesg = "";
                                        
                                        if (sCircumvented != "")
                                        {
                                            sMesg += string.Format(recordResultCircumvented, sCircumvented);
                                        }
                                        
                                        if (sViolationKeys != "")
                                        {
                                            sMesg += string.Format(sMsg, inspection.InspectionResult.Code, sViolationKeys);
                                        }

                                        if (sMesg != "")
                                        {
                                            // r is replaced by the message box result, so a
                                            // failure to show the message stops the close that
                                            // follows.
                                            r = OpenMessageBox(sMesg);
                                        }
                                    }
                                }
                                #endregion
                                
                                if (r.IsSuccess)
                                {
                                    // Updated is set to true before the close, so CloseGroupView
                                    // reports that a result was saved.
                                    SaveStateValue(UPDATED, true);
                                    if (r.IsSuccess)
                                    {
                                        //close view
                                        r = CloseGroupView();
                                    }

                                }
                            }
                        }
                    }
                }
            }
            return r;
        }
        /// <summary>
        /// OK handler of the reinspection page. A reinspection assigned to an employee is accepted
        /// only if that employee is an inspector, and IsAssigned records whether anyone was
        /// assigned. On success it sets Updated and closes the modal view with "SaveInspection" and
        /// two false flags.
        /// </summary>
        public Result OnReInspectionOkay()
        {
            Result r = Result.Success;
            bool bNoErrors = true;
            if (ValidatePageControls())
            {
                IInspection reInspection = (IInspection)CompList.GetByID(m_USEREINSPECTION);

                if (reInspection != null)
                {
                    //ensure the chosen inspector is actually an inspector:
                    if (reInspection.AssignedTo != null && reInspection.AssignedTo.EmployeeID.Length > 0 && reInspection.AssignedTo.EmployeeID.CompareTo(" ") != 0)
                    {
                        if (!reInspection.AssignedTo.IsInspector)
                        {
                            //not an inspector so stop!
                            bNoErrors = false;
                            // The message is attached to the reassigned-to field on the
                            // reinspection page.
                            r += DisplayMessage("NotAnInspector", GetDecoratedName("ebReAssignedTo"));
                        }
                        else
                        {
                            reInspection.IsAssigned = true;
                        }
                    }
                    else
                    {
                        reInspection.IsAssigned = false;
                    }

                    if (bNoErrors)
                    {
                        SaveStateValue(UPDATED, true);
                        r = CloseModalView("SaveInspection", false, false);
                    }
                }
            }

            return r;
        }
        /// <summary>
        /// OK handler of the compliance page. It checks nothing beyond page validation, then sets
        /// Updated and closes the modal view with "SaveInspection".
        /// </summary>
        public Result OnComplyOkay()
        {
            Result r = Result.Success;
            if (ValidatePageControls())
            {
                SaveStateValue(UPDATED, true);   
                r = CloseModalView("SaveInspection", false, false);
            }

            return r;
        }
        /// <summary>
        /// Records the anchor's result for the group together with the reinspection and compliance
        /// components; the two flags are passed unchanged to RecordInspectionResult. It repeats the
        /// reinspection inspector check, and all four components must exist or nothing is recorded.
        /// Updated is not set here, because the OK handlers above set it before closing the modal
        /// view.
        /// </summary>
        public Result SaveInspection(bool bUseDefault,bool bCloseStatus)
        {
            Result r = Result.Success;
            bool bNoErrors = true;
            if (ValidatePageControls())
            {
                HashSet<string> sInspKeysWMissingRights = new HashSet<string>();
                bool bHasInaccessibleRecord = false;

                IInspection reInspection = (IInspection)CompList.GetByID(m_USEREINSPECTION);

                if (reInspection != null)
                {
                    //ensure the chosen inspector is actually an inspector:
                    if (reInspection.AssignedTo != null && reInspection.AssignedTo.EmployeeID.Length > 0 && reInspection.AssignedTo.EmployeeID.CompareTo(" ") != 0)
                    {
                        if (!reInspection.AssignedTo.IsInspector)
                        {
                            //not an inspector so stop!
                            bNoErrors = false;
                            // Unlike OnReInspectionOkay, the message here is attached to ebInspBy,
                            // not ebReAssignedTo.
                            r += DisplayMessage("NotAnInspector", GetDecoratedName("ebInspBy"));
                        }
                        else
                        {
                            reInspection.IsAssigned = true;
                        }
                    }
                    else
                    {
                        reInspection.IsAssigned = false;
                    }

                    if (bNoErrors)
                    {
                        IInspection inspectionResult = (IInspection)CompList.GetByID(m_INSPECTION);
                        IInspectionCollection inspections = (IInspectionCollection)CompList.GetByID(m_INSPECTIONS);
                        IInspectionCodeViolation inspCodeViolationInfo = (IInspectionCodeViolation)CompList.GetByID(m_USECOMPLIANCEINFO);

                        if (inspectionResult != null && reInspection != null && inspections != null && inspCodeViolationInfo != null)
                        {
                            string sViolationKeys = "";
                            string sExceptionScheduleLater = "";

                            foreach (IInspection current in inspections)
                            {
                                current.ProcessCollectionsRecursively = true;
                                // The same result-code filter as OnInspectionSave decides whether
                                // each inspection is recorded or listed in sViolationKeys.
                                if (CDRUtils.ValidateFilterCode(CDRProductFamily.Use, CDRFilterCodeGroupType.InspectionTypeResultSearch, current.InspectionType.InspectionTypeKey, inspectionResult.InspectionResult.Code, CurrentUser))
                                {
                                    // The scheduling condition handler runs only when a
                                    // reinspection date was chosen (not DateTimeDefault) and the
                                    // type's handler key is greater than 1.
                                    if (reInspection.ScheduledDateTime != NullDefault.DateTimeDefault && current.InspectionType.ScheduleConditionFormula.HandlerKey > 1)
                                    {
                                        
                                        #region check exceptions
                                        Object oRetVal = null;

                                        // The handler gets the inspection's application and the
                                        // reinspection. Only a returned bool false adds the key to
                                        // sExceptionScheduleLater. A null or non-bool return
                                        // value, or a failed call, adds nothing, and the
                                        // inspection is still recorded.
                                        r = ServerApplication.InvokeSpecificEvent(current.InspectionType.ScheduleConditionFormula.HandlerKey, CurrentUser.UserInfo, out oRetVal, current.UseApplication, reInspection);
                                        if (r.IsSuccess && oRetVal != null && oRetVal.GetType() == typeof(bool) && ((bool)oRetVal == false))
                                        {
                                            sExceptionScheduleLater += " " + current.InspectionKey + " ";
                                        }

                                        #endregion
                                    }

                                    //check if the user has access to the inspection type
                                    string sAppTypeName = current.InspectionType.ApplicationType.ApplicationType;
                                    string sInspTypeName = current.InspectionType.Code;
                                    // The rights check comes after the schedule condition, so an
                                    // inspection without rights can still be listed as one to
                                    // schedule later, while it is itself skipped.
                                    if (!CurrentUser.HasAccess(new string[] { "CDR", "Use", "Application Types", sAppTypeName, m_INSPECTION, sInspTypeName, "Record Inspection Results", "Record Inspection Results" }) || !CurrentUser.HasAccess(new string[] { "CDR", "Use", "Status Codes", m_INSPECTION, "Record Inspection Results", "View", "Status", current.UseApplication.UseApplicationStatus.Code }))
                                    {
                                        sInspKeysWMissingRights.Add(current.InspectionKey.ToString());
                                        bHasInaccessibleRecord = true;
                                        continue;
                                    }

                                    // Unlike OnInspectionSave, this call passes the compliance
                                    // violation info, the reinspection and both caller flags.
                                    r = current.RecordInspectionResult(inspectionResult, inspCodeViolationInfo, reInspection, bUseDefault, bCloseStatus);

                                    if (r.IsSuccess == false)
                                    {
                                        break;
                                    }
                                }
                                else
                                {
                                    sViolationKeys = sViolationKeys + " " + current.InspectionKey + " ";
                                }
                            }

                            //Reports the inspections the user has no rights to record results for
                            if(bHasInaccessibleRecord)
                            {
                                string[] missingInspKeys = new string[sInspKeysWMissingRights.Count];
                                sInspKeysWMissingRights.CopyTo(missingInspKeys);
                                OpenMessageBox(LoadLocalString("RecordResultsInsufficientAccessRights", string.Join(", ", missingInspKeys)));
                            }

                            #region check group journal

                            if (r.IsSuccess)
                            {
                                // When both lists are non-empty, the two localized texts are
                                // joined into one message. "NotScheduleGroup" is formatted with
                                // the schedule-later keys and "NotRecordGroup" with the result
                                // code and the keys that were not allowed.
                                if (sViolationKeys != "" ||  sExceptionScheduleLater != "")
                                {
                                    //if this is an anchor then record results message pops up only here. So only popup a message if null
                                    string sMsgID = "NotScheduleGroup";
                                    string sException = LoadLocalString(sMsgID);
                                    sMsgID = "NotRecordGroup";
                                    string sMsg = LoadLocalString(sMsgID);
                                    string sMesg = "";
                                    if (sExceptionScheduleLater != "")
                                    {
                                        sMesg += string.Format(sException, sExceptionScheduleLater);
                                    }

                                    if (sViolationKeys != "")
                                    {
                                        sMesg += string.Format(sMsg, inspectionResult.InspectionResult.Code, sViolationKeys);
                                    }

                                    if (sMesg != "")
                                    {
                                        r = OpenMessageBox(sMesg);
                                    }
                                }

                               
                            }

                            #endregion
                            // The group view closes only if every record and the message box
                            // succeeded, and it reports Updated as the OK handler set it.
                            if (r.IsSuccess)
                            {
                                //close view
                                r = CloseGroupView();
                            }
                        }
                    }
                }
            }
 
            return r;
        }

        /// <summary>
        /// Opens the inspection lookup popup. The source control ID is saved first, so PopupClosed
        /// knows which control gets the selected key.
        /// </summary>
        public Result OnUseInspectionPopup()
        {
            Result r = Result.Success;

            VContext.Session[SessionPopupSource] = VContext.SourceID;
            r = CallChildApplet("Welririx.CDR.Use.UseInspectionPopupApplet", new EventDelegate(PopupClosed), true);
            return r;
        }

        /// <summary>
        /// Callback for both lookup popups. It acts only when the first argument is a GridState and
        /// a source control ID is stored. The stored ID is removed before use, so a second callback
        /// with no new popup changes nothing. A null SelectedKey means the user cancelled, and the
        /// control is left unchanged.
        /// </summary>
        public Result PopupClosed(params object[] info)
        {
            if (info != null && info.Length > 0)
            {
                if (info[0] is GridState)
                {
                    if (VContext.Session[SessionPopupSource] != null)
                    {
                        // PerformToWindow is set to false before the control value is written
                        // back.
                        PerformToWindow = false;
                        string source = (string)VContext.Session[SessionPopupSource];
                        VContext.Session.Remove(SessionPopupSource);
                        GridState gs = info[0] as GridState;
                        if (gs.SelectedKey != null) //allow them to cancel without issue if they want
                        {                            
                            return SetControlValue(source, Converter.CastToString(gs.SelectedKey));
                        }
                    }
                }
            }
            return Result.Success;
        }

        /// <summary>
        /// Closes the modal view and passes on whether any save set Updated.
        /// </summary>
        public Result OnCancelClick()
        {
            bool updated = (bool)GetStateValue(UPDATED);
            return CloseModalView(updated);
        }

        /// <summary>
        /// Closes the group view and passes the Updated flag, so callers of this method must set
        /// that flag first if a save happened.
        /// </summary>
        public Result CloseGroupView()
        {
            return CloseView(true, (bool)GetStateValue(UPDATED));
        }

        /// <summary>
        /// Opens the status update popup only when at least one row is selected in gInspCodeViols.
        /// Otherwise it shows a validation message on that grid.
        /// </summary>
        public Result OnClickUpdateStatus()
        {
            Result r = Result.Success;
            GridState grdState = GetControlValue(GetDecoratedName("gInspCodeViols")) as GridState;
            if (grdState != null && grdState.SelectedRows.Count > 0)
            {
                r = CallChildApplet("Welririx.CDR.Use.UseUpdateCodeViolationStatusApplet",  new EventDelegate(UpdateCodeViolationStatus));
            }
            else
            {
                r += DisplayMessage("GridEntryMustBeSelected", GetDecoratedName("gInspCodeViols"));
            }

            return r;
        }
        /// <summary>
        /// Callback from the status popup. obj[0] is a status code, obj[1] a DateTime and obj[2] a
        /// response comment. Each selected violation is loaded by key and given every value that is
        /// not the NullDefault default. The changes are saved with one
        /// ManageBulkUpdateCodeViolation call on a new collection, and the grid is then reloaded.
        /// </summary>
        public Result UpdateCodeViolationStatus(params object[] obj)
        {
            Result r = Result.Success;

            if (obj != null && obj.Length > 0)
            {
                GridState grdState = GetControlValue(GetDecoratedName("gInspCodeViols")) as GridState;
                if (grdState != null && grdState.SelectedRows.Count > 0)
                {
                    GridState.GridRowCollection gridRows = grdState.SelectedRows;

                    //get the collection
                    IInspectionCodeViolationCollection colCodeViols = (IInspectionCodeViolationCollection)NewComponent(INSPECTIONCODEVIOLATIONCOLLECTIONMONIKER, CurrentUser);
                    if (colCodeViols != null)
                    {
                        foreach (GridState.GridRow row in gridRows)
                        {
                            // Only the first cell of each row is read, and it must be bound to
                            // InspectionCodeViolationKey. A row whose first cell is bound to
                            // something else ends the loop, and so does an earlier failure.
                            GridState.GridCell cell = row.Cells[0];
                            if(r.IsSuccess && cell.Column.Bind.Equals("InspectionCodeViolationKey"))
                            {
                                //ccreate the component
                                IInspectionCodeViolation codeViol = (IInspectionCodeViolation)NewComponent(INSPECTIONCODEVIOLATIONMONIKER, CurrentUser);
                                if (codeViol != null)
                                {
                                    codeViol.InspectionCodeViolationKey = Converter.CastToInt(cell.Value);
                                    r += codeViol.LoadByKey();
                                    if (r.IsSuccess)
                                    {
                                        string sCodeViolationCode = Converter.CastToString(obj[0]);
                                        DateTime dateStatusDateTime = (DateTime)obj[1];
                                        string sResponseComment = Converter.CastToString(obj[2]);

                                        if (!sCodeViolationCode.Equals(NullDefault.StringDefault))
                                        {
                                            codeViol.ViolationStatus.Code = sCodeViolationCode;
                                        }
                                        if (!dateStatusDateTime.Equals(NullDefault.DateTimeDefault))
                                        {
                                            codeViol.StatusDateTime = dateStatusDateTime;
                                        }

                                        // Existing comments have each "<br><br>" collapsed to
                                        // "<br>" before the response is appended after a new
                                        // "<br><br>". For example, "A<br><br>B" plus "C" becomes
                                        // "A<br>B<br><br>C". When there are no existing comments,
                                        // the response becomes the whole text.
                                        if (!codeViol.Comments.Equals(NullDefault.StringDefault))
                                        {
                                            if (!sResponseComment.Equals(NullDefault.StringDefault))
                                            {
                                                codeViol.Comments = codeViol.Comments.Replace("<br><br>", "<br>") + "<br><br>" + sResponseComment;                                                
                                            }
                                        }
                                        else
                                        {
                                            codeViol.Comments = sResponseComment;
                                        }
                                        // Changes go into the bulk collection. Nothing is saved
                                        // until ManageBulkUpdateCodeViolation runs after the loop.
                                        colCodeViols.Add(codeViol);
                                    }
                                }
                            }
                            else
                            {
                                break;
                            }
                        }

                        if (r.IsSuccess)
                        {
                            r += colCodeViols.ManageBulkUpdateCodeViolation();
                            
                            if (r.IsSuccess)
                            {
                                // The grid is refreshed only after the bulk update succeeds, so it
                                // then shows the new statuses.
                                r += RefreshGrids(grdState);
                            }
                        }
                    }
                }
            }
            return r;
        }

        /// <summary>
        /// Rebuilds the open-violation collection first, because the grid refresh must read the
        /// reloaded data.
        /// </summary>
        private Result RefreshGrids(GridState grdCodeViolationState)
        {
            Result r = Result.Success;

            r += LoadCodeViolationCollection();

            if (r.IsSuccess)
            {
                r += grdCodeViolationState.Refresh(true);
            }
            return r;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Loads the localized message for p_strMsgID. When p_strControlID equals
        /// NullDefault.StringDefault, the message appears in a message box; otherwise it appears as
        /// a validation message on that control. Failures are added to the Result with the
        /// ResultCodesApplet codes.
        /// </summary>
        private Result DisplayMessage(string p_strMsgID, string p_strControlID)
        {
            Result r = Result.Success;
            string sMsg = NullDefault.StringDefault;
            r += ServerApplication.Strings.LoadLocalString(ref sMsg, this, p_strMsgID);
            if (r.IsSuccess)
            {
                if (p_strControlID.Equals(NullDefault.StringDefault))
                {
                    r += OpenMessageBox(sMsg, CmdShowMessageBox.MessageBoxType.Exclamation);
                }
                else
                {
                    r += this.Page.AddCommand(new CmdSetValidationMsg(p_strControlID, sMsg));
                }
                if (!r.IsSuccess)
                {
                    r += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, "DisplayMessage() failed.");
                }
            }
            else
            {
                r += new Result(this, ResultCodesApplet.UNABLEToReadResource, ResultSeverity.Error, "Unable to read resource file in DisplayMessage().");
            }
            return r;
        }

        /// <summary>
        /// Clears the CompList violation collection and refills it with the open violations of
        /// every grouped inspection, meaning those with no status or a status code that is a single
        /// space. DisplayViolations is true only when the refill succeeds and adds at least one
        /// violation. It stays false if either component is missing.
        /// </summary>
        private Result LoadCodeViolationCollection()
        {
            Result r = Result.Success;
            DisplayViolations = false;

            IInspectionCollection inspections = (IInspectionCollection)CompList.GetByID(m_INSPECTIONS);
            IInspectionCodeViolationCollection colInspCodeViolations = (IInspectionCodeViolationCollection)CompList.GetByID(m_USEINSPECTIONCODEVIOLATIONINFO);
            if (inspections != null && colInspCodeViolations != null)
            {
                r += colInspCodeViolations.Clear();
                
                if (r.IsSuccess)
                {
                    foreach (IInspection current in inspections)
                    {
                        foreach(IInspectionCodeViolation inspCodeViolation in current.InspectionCodeViolations)
                        {
                            // The owning inspection is reloaded by key before each of its
                            // violations is examined. A failed reload stops that violation from
                            // being added.
                            r += current.LoadByKey();

                            if (r.IsSuccess && inspCodeViolation != null)
                            {
                                if ((inspCodeViolation.ViolationStatus == null || inspCodeViolation.ViolationStatus.Code.CompareTo(" ") == 0))
                                {
                                    r += colInspCodeViolations.Add(inspCodeViolation);
                                    // A failed Add ends only the loop over this inspection's
                                    // violations. The outer loop goes on, but with r failed
                                    // nothing more is added and DisplayViolations stays false.
                                    if (r.HasFailed)
                                    {
                                        break;
                                    }
                                }
                            }
                        }                       
                    }
                }
                if (r.IsSuccess && colInspCodeViolations.Count > 0)
                {
                    DisplayViolations = true;
                }
            }

            return r;
        }

        #endregion

        #region Inner Classes
        /// <summary>
        /// Result codes that DisplayMessage uses when showing a message, or reading its resource
        /// text, fails.
        /// </summary>
        [Serializable]
        public struct ResultCodesApplet
        {
            public static long FAILEDOperation = 1L;        // An operation failed
            public static long UNABLEToReadResource = 2L;   // Error in reading a resource string
        }
        #endregion
    }
}
