using System;
using System.Collections;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Search;

using Core = Welririx.Core;
using Data = Welririx.Core.Data;
using Welririx.CDR;
using Welririx.CDR.Use;

namespace Welririx.CDR.Use
{
    /// <summary>
    /// Searches Use Inspections and allows function to be performed on these inspections.
    /// </summary>
    public class SearchUseInspectionsApplet : SearchApplet
    {
        #region Private variables
        /// <summary>
        /// License name checked against the user's purchased server licenses; HasAsset is true only
        /// when this name matches and the template also shows assets.
        /// </summary>
        private const string m_Asset = "Asset Management";
        /// <summary>
        /// Result code compared in DoUseDelete; when a delete returns it, the user sees the
        /// ConstraintViolation message and the call counts as a success.
        /// </summary>
        private const long m_ParentKeyNotFound = 6012;

        #endregion

        #region Constructor
        /// <summary>
        /// Public constructor
        /// </summary>
        public SearchUseInspectionsApplet() { }
        #endregion

        #region Public Properties

        /// <summary>
        /// Asset product line parameter for asset control
        /// </summary>
        protected bool HasAsset
        {
            get
            {
                // The value is computed once and cached in state; CleanUpStateSettings clears it
                // so the next view recomputes it.
                if (GetStateValue("HasAsset") == null)
                {
                    ITemplateSetup oTemplateSetup = NewComponent<ITemplateSetup>();
                    oTemplateSetup.CDRProductFamily = CDRProductFamily.Use;
                    oTemplateSetup.LoadByKey();

                    // Both the Use template setting and the asset license must hold; either one
                    // missing hides the asset control.
                    bool hasAsset = oTemplateSetup.ShowAsset && CurrentUser.HasPurchasedServerLicense(m_Asset);
                    SaveStateValue("HasAsset", hasAsset);
                    return hasAsset;
                }
                return (bool)GetStateValue("HasAsset");
            }
            set
            {
                SaveStateValue("HasAsset", value);
            }
        }

        /// <summary>
        /// Source name for session variables, unique for instance
        /// </summary>
        protected string SessionPopupSource
        {
            get
            {
                // Keyed by instance so two open copies of this applet do not overwrite each
                // other's popup source in the shared session.
                return VContext.InstanceId + "_SOURCE";
            }
        }

        #endregion
        #region Public methods and Event methods
        /// <summary>
        /// Loads the initial view
        /// </summary>
        /// <returns></returns>
        public override Core.Result InitView()
        {
            // We need to know what control tree is being loaded

            SaveStateValue("CurrentPage", "SearchUseInspections.ascx");

            // CurrentPage is saved before loading, because InitialLoad reads it to decide whether
            // the delete confirmation text is needed.
            return InitView(false, PagePath + "/SearchUseInspections.ascx");
        }

        /// <summary>
        /// Clean up methods
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();

            // DeletedKey and CurrentPage must go together; a stale DeletedKey would let a later
            // confirm delete an old inspection.
            ClearStateValue("CurrentPage");
            ClearStateValue("DeletedKey");
            ClearStateValue("HasAsset");
        }

        /// <summary>
        /// Override of initial load - handles code that has to be run after we know what the user wants
        /// </summary>
        /// <returns></returns>
        protected override Core.Result InitialLoad()
        {
            Core.Result result = Core.Result.Success;
            try
            {
                result = base.InitialLoad();

                if (result.IsSuccess)
                {

                    // Assumes CurrentPage was set by InitView or OnDeleteInspection; a null here
                    // throws and ends up in the error box.
                    string currentPage = (string)GetStateValue("CurrentPage");

                    // Is the target page the Delete confirmation screen
                    if (0 == currentPage.CompareTo("UseInspectionDeleteConfirm.aspx"))
                    {
                        // Get our state variable which tells us which Inspection was selected
                        int nSelectedKey = (int)GetStateValue("DeletedKey");

                        // Load our delete message
                        Label msgLabel = (Label)FindControl("lblUseDeleteConfirm");
                        if (null != msgLabel)
                        {
                            // Keys of 0 and 1 are never loaded: 0 means nothing was read from the
                            // grid and 1 is treated as a record with no APUSEKEY.
                            if (nSelectedKey > 1)
                            {
                                // Load our Inspection component
                                IInspection ucInspection = (IInspection)ServerApplication.NewComponent("Welririx.CDR.Use.Inspection", null, CurrentUser);
                                if (null != ucInspection)
                                {
                                    ucInspection.InspectionKey = nSelectedKey;
                                    result = ucInspection.LoadByKey();
                                    if (result.IsSuccess)
                                    {
                                        // Write it to the screen
                                        String sMsg = "  Delete Inspection # " + ucInspection.InspectionKey + "?";
                                        // The label shows the key as reloaded from the database,
                                        // so a key that no longer loads leaves the label
                                        // unchanged.
                                        msgLabel.Text = sMsg;
                                    }
                                }
                            }
                        }

                    }
                    // show or hide the asset
                    if (!HasAsset)
                    {
                        // Runs on every successful initial load, not only on the delete screen, so
                        // the asset control stays hidden for users without assets.
                        AssetControl assetControl = (AssetControl)FindControl("assetControl");
                        if (assetControl != null)
                        {
                            assetControl.Visible = false;
                        }

                    }
                }
            }
            catch (System.Exception e)
            {
                // Exceptions are shown to the user, and the method still returns the last result,
                // which may be Success.
                OpenErrorBox(e);
            }

            return result;
        }

        /// <summary>
        /// Button event to delete an Inspection
        /// </summary>
        /// <returns></returns>
        public Core.Result OnDeleteInspection()
        {
            Core.Result result = Core.Result.Success;
            // Get our key
            int nSelectedKey = 0;
            nSelectedKey = GetInspectionKey();
            // Same key rule as the confirmation screen: only keys above 1 open the prompt, and 0
            // stays silent because GetInspectionKey has already shown why.
            if (nSelectedKey > 1)
            {
                // Save our key to a state variable, this way the pop up knows what to delete
                SaveStateValue("DeletedKey", nSelectedKey);

                // Let the world know which page we want to come back to
                SaveStateValue("CurrentPage", "UseInspectionDeleteConfirm.aspx");

                // Call delete but prompt user first with our Modal window
                result = OpenModalWindow(PagePath + "/UseInspectionDeleteConfirm.aspx", 400, 236, "Inspection Delete Confirm");
            }
            else if (nSelectedKey == 1)
            {
                // A key of exactly 1 is the marker for a row with no APUSEKEY, so nothing is saved
                // and no prompt opens.
                OpenMessageBox("There is no APUSEKEY associated with the selected record");
            }

            return result;
        }

        /// <summary>
        /// Button event to close Message box
        /// </summary>
        /// <returns></returns>
        public Core.Result OnDeleteConfirmCancel()
        {
            return CloseView(false);
        }

        /// <summary>
        /// Button event to close Message box and call actual Delete method
        /// </summary>
        /// <returns></returns>
        public Core.Result OnDeleteConfirmOK()
        {
            // Closing the modal with this name runs DeleteUseInspection on the parent; cancel
            // closes without naming any method.
            return CloseModalView("DeleteUseInspection");
        }

        /// <summary>
        /// Button event to Delete Use Inspection
        /// </summary>
        /// <returns></returns>
        public Core.Result DeleteUseInspection()
        {
            Core.Result result = Core.Result.Success;

            try
            {
                // Are we setup right?
                int nSelectedKey = (int)GetStateValue("DeletedKey");
                // Checks the key again, since state may have changed between opening the prompt
                // and confirming.
                if (nSelectedKey > 1)
                {
                    result = DoUseDelete(nSelectedKey);
                }

            }
            catch (System.Exception e)
            {
                OpenErrorBox(e);
            }

            return result;
        }
        #endregion
        #region Popup Methods

        public Core.Result ShowInspectionAppTypePopup()
        {
            return OpenCustomSearchWindow(new EventDelegate(InspectionAppTypePopupClosed), true, true, PagePath + "/UseInspectionAppTypePopup.ascx");
        }

        public Core.Result InspectionAppTypePopupClosed(params object[] info)
        {
            if (info != null && info.Length > 0 && info[0] is GridState)
            {
                GridState gs = (info[0] as GridState);

                // Column bind used to find the inspection type code in the row the popup returns.
                string sBind = "InspectionType.Code";

                if (gs.SelectedKey != null && sBind != null && gs.SelectedRows.Count > 0)
                {
                    int nPos = 0;

                    // If no column matches, nPos ends equal to the column count and the cell
                    // lookup below goes out of range.
                    for (nPos = 0; nPos < gs.Columns.Count; nPos++)
                    {
                        if (gs.Columns[nPos].Bind == sBind)
                        {
                            break;
                        }
                    }

                    IDictionaryEnumerator ide = VContext.ControlValues.GetEnumerator();
                    while (ide.MoveNext())
                    {
                        // Control keys carry naming-container prefixes, so a substring match finds
                        // the edit box; only the first match is set.
                        if (ide.Key.ToString().IndexOf("ebInspType") != -1)
                        {
                            return SetControlValue(ide.Key.ToString(), Converter.CastToString(gs.SelectedRows[0].Cells[nPos].Value));
                        }
                    }
                }
            }
            return Core.Result.NoDataFound;
        }

        #endregion
        #region Search Criteria
        /// <summary>
        /// Override for Criteria checkbox related to no result recorded but has result date
        /// </summary>
        /// <returns></returns>
        public override Result PerformSearch()
        {
            Result result = Result.Success;

            string sCtrlName = null;
            bool bCheckboxSearchNoResult = false;

            DBOperativeCollection oOpCollection = new DBOperativeCollection();
            IDictionaryEnumerator oDIControl = VContext.ControlValues.GetEnumerator();
            if (oDIControl != null)
            {
                while (oDIControl.MoveNext())
                {
                    sCtrlName = oDIControl.Key.ToString();
                    // Control keys are prefixed, so the match is on the suffix only.
                    if (sCtrlName.EndsWith("cbNoResultRecorded"))
                    {
                        bCheckboxSearchNoResult = (bool)oDIControl.Value;
                        if (bCheckboxSearchNoResult)
                        {
                            // A result code equal to a single space is what counts as "no result
                            // recorded" here; it is added as an extra where clause on top of the
                            // normal criteria.
                            oOpCollection.Add(new IDOperativeByCommonID("CDR.Use", "Inspection.InspectionResult.Code", ComparisonOperator.IsEqualTo, " "));
                        }
                    }
                }
            }

            if (oOpCollection.Count > 0)
            {
                // Only the checkbox filter goes through the extra where clauses; with no checkbox
                // filter the ordinary search runs unchanged.
                result = this.PerformSearchAddingWhereOps(oOpCollection);
            }
            else
            {
                result = base.PerformSearch();
            }


            return result;
        }
        #endregion
        #region Private methods supporting delete
        private Core.Result DoUseDelete(int nSelectedKey)
        {
            Core.Result result = Core.Result.Success;

            IInspection ucInspection = (IInspection)ServerApplication.NewComponent("Welririx.CDR.Use.Inspection", null, CurrentUser);

            if (null != ucInspection)
            {
                // Load our inspection
                ucInspection.InspectionKey = nSelectedKey;
                result = ucInspection.LoadByKey();
                // Go on with delete
                if (result.IsSuccess)
                {
                    // The delete goes through the owning use application, so the inspection must
                    // be loaded first to reach it.
                    result = ucInspection.UseApplication.DeleteInspection(ucInspection);
                    if (result.IsSuccess)
                    {

                        object[] prm = new object[1];
                        prm[0] = nSelectedKey;
                        // The message text takes the deleted key as {0}, for example "Inspection
                        // {0} deleted" becomes "Inspection 42 deleted".
                        DisplayMessage("InspDeleted", prm);

                        // clear out the select column

                        result += PerformSearch();
                    }
                    // A parent-key failure is reported as a constraint violation and then reset to
                    // Success, so the caller shows no second error.
                    if (result.Code == m_ParentKeyNotFound)
                    {
                        DisplayMessage("ConstraintViolation");
                        result = Core.Result.Success;
                    }
                }
            }


            return result;
        }

        private int GetInspectionKey()
        {
            // Returns the key in the selected grid row, or 0 if none could be read

            int selectedInspectionKey = 0;
            string sCtrlName = "";
            foreach (DictionaryEntry entry in VContext.ControlValues)
            {
                if (entry.Key.ToString().EndsWith("gUseInspections"))
                {
                    sCtrlName = entry.Key.ToString();
                    break;
                }
            }

            // sCtrlName starts as "" and never becomes null, so this branch is always taken; if no
            // grid is found, GetControlValue gets "".
            if (sCtrlName != null)
            {
                GridState _grid = GetControlValue(sCtrlName) as GridState;
                if (_grid != null)
                {
                    // Exactly one selected row is needed; zero or several show SingleGridEntryOnly
                    // and return 0.
                    if (_grid.SelectedRows.Count == 1)
                    {

                        foreach (GridState.GridRow row in _grid.SelectedRows)
                        {
                            foreach (GridState.GridCell cell in row.Cells)
                            {
                                if (cell.Column.ID != null && cell.Column.Bind.CompareTo("Inspection.InspectionKey") == 0)
                                {
                                    // Throws if the cell text is not an integer; the caller
                                    // OnDeleteInspection has no catch.
                                    selectedInspectionKey = int.Parse(cell.Value.ToString());
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        DisplayMessage("SingleGridEntryOnly");

                    }

                }
                else
                {
                    DisplayMessage("GridEntryMustBeSelected");
                }
            }
            return selectedInspectionKey;
        }

        /// <summary>
        /// Simple message outputter
        /// </summary>
        /// <param name="sMsgID"></param>
        private Core.Result DisplayMessage(string sMsgID)
        {
            Core.Result result = Core.Result.Success;
            string message = null;

            result = LoadLocalString(ref message, sMsgID);
            // When the string id is missing, nothing is shown and NoDataFound goes back to the
            // caller.
            if (!result.IsNoDataFound)
                OpenMessageBox(message);

            return result;
        }

        /// <summary>
        /// Simple message outputter with parameters
        /// </summary>
        /// <param name="sMsgID">Message to display </param>
        /// <param name="sParam">Parameter array</param>
        private Core.Result DisplayMessage(string sMsgID, object[] sParam)
        {

            Core.Result result = Core.Result.Success;
            string message = "";

            result = LoadLocalString(ref message, sMsgID);
            if (!result.IsNoDataFound)
            {
                if (sParam != null)
                {

                    int nParamCount = sParam.Length;
                    // Only 1 to 5 parameters are formatted; any other count leaves the
                    // placeholders as raw text.
                    switch (nParamCount)
                    {
                        case 1:
                            message = string.Format(message, sParam[0]);
                            break;
                        case 2:
                            message = string.Format(message, sParam[0], sParam[1]);
                            break;
                        case 3:
                            message = string.Format(message, sParam[0], sParam[1], sParam[2]);
                            break;
                        case 4:
                            message = string.Format(message, sParam[0], sParam[1], sParam[2], sParam[3]);
                            break;
                        case 5:
                            message = string.Format(message, sParam[0], sParam[1], sParam[2], sParam[3], sParam[4]);
                            break;
                        default:
                            break;
                    }

                }
                OpenMessageBox(message);

            }
            return result;

        }
        public Core.Result UseApplicationsPopup()
        {

            Core.Result result = Core.Result.Success;

            // params for popup applet
            object[] prms = new object[1];
            prms[0] = true;

            // this is for custom GIS maps, we need to save off the instance involved to the session
            VContext.Session[SessionPopupSource] = VContext.SourceID;

            result = base.CallChildApplet("Welririx.CDR.Use.UseApplicationsPopupApplet", new EventDelegate(PopupClosed), prms);
            return result;


        }

        public Core.Result PopupClosed(params object[] info)
        {
            if (info != null
            && info.Length > 0
            && info[0] is GridState
            && null != VContext.Session[SessionPopupSource])
            {
                // Get the name of the control we stored in the session variable
                // that launched this popup
                string sCtrlName = (string)VContext.Session[SessionPopupSource];
                // Removed before use so a second close, or a later popup, cannot write into the
                // same control.
                VContext.Session.Remove(SessionPopupSource);

                // Take the state we passed back and extract a value
                // we can send back to the calling component
                GridState gs = info[0] as GridState;

                if (gs.SelectedKey != null)
                {
                    // Nothing is set when no row was selected, but the call still returns Success.
                    return SetControlValue(sCtrlName, Converter.CastToString(gs.SelectedKey));
                }
            }

            return Core.Result.Success;

        }

        #endregion

    }
}
