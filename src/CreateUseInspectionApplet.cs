namespace Welririx.CDR.Use
{
	using System;
	using Welririx.Core;
	using Welririx.Core.AccessControl;
	using Welririx.Core.Business;
	using Welririx.Core.Data;
	using Welririx.Resources;
	using Welririx.UI.Web;
  using Welririx.UI.Web.Events;
  using Welririx.UI.Web.Controls;

	/// <summary>
	///Class Name: CreateUseInspectionApplet
	///Class Description: Create Use Inspection Applet.
	///Filename: UI/Web/Applets/CreateUseInspectionApplet.cs
	///Product: CDR Use
	///Module: Use
	///</summary>
	public class CreateUseInspectionApplet : ChildVisualApplet
	{
		/// <summary>
		/// local variable. <c>m_INSP</c>
		/// </summary>
		private const string m_INSP = "Inspection";
		/// <summary>
		/// local variable. <c>m_CURRAPPLTYPE</c>
		/// </summary>
		private const string m_CURRAPPLTYPE = "CurrentApplType";
		/// <summary>
		/// local variable. <c>m_UseInspection</c>
		/// </summary>
		private const string m_UseInspection = "Inspection";
		/// <summary>
		/// local variable. <c>m_UseReInspection</c>
		/// </summary>
		private const string m_UseReInspection = "ReInspection";
		/// <summary>
		/// local variable. <c>m_UseComplianceInfo</c>
		/// </summary>
		private const string m_UseComplianceInfo = "InspectionCodeViolation";
		/// <summary>
		/// local variable for inspection working hours
		/// </summary>
		private EditBox ebInspectionHours = new EditBox();

		/// <summary>
		/// Constructor
		/// </summary>
		public CreateUseInspectionApplet() {}

		/// <summary>
		/// URL for the page to load on the client browser
		/// </summary>
		protected override string PageUrl
		{
			get
			{
				return PagePath + "/CreateUseInspection.aspx";
			}
		}

		/// <summary>
		/// creates session variable unique to the instance of the applet
		/// used to reference the variable instead of a hard code string
		/// </summary>
		protected string SessionPopupSource
		{
			get 
			{
				return VContext.InstanceId + "_SOURCE";
			}
		}

		/// <summary>
		/// Initialization of the applet
		/// </summary>
		/// <returns>returns sucess or failure</returns>
		public override Result InitView()
		{
			// save the current app type inthe state object
			// default it to always be 'Regular' to begin with.
			// The only way this can be changed if the user selects to open a view not through a button
			// but by drilling down through the application screen from a higher level applet (a custom applet)
			SaveStateValue(m_CURRAPPLTYPE, (int)UseApplicationType.Regular);

			return  (SetViewPage(PagePath + "/CreateUseInspection.aspx"));
		}

		/// <summary>
		/// Base class methed for executing the 'Load' trigger on the page.  It is
		/// used to set up the page on the first load.
		/// Setting the locking to false for the application number.
		/// </summary>
		/// <returns>Result indicating success or failure</returns>
		protected override Result InitialLoad()
		{
			// call the base class functionality first
			Result res = base.InitialLoad();

			EditBox ebApplNumber = (EditBox)this.FindControl("ebApplicationNumber");
			// InitialAPNo is read once here and then cleared, so a reload of the page does not
			// lock the box again.
			string nApplNumber = (string)this.GetStateValue("InitialAPNo");
			
			// A number passed in through InitView locks the application number box, so the
			// inspection stays tied to the application it was opened from.
			if (ebApplNumber != null && nApplNumber != null && nApplNumber.Length > 0)
			{
				ebApplNumber.Enabled = false;
			}
			//clear state values
			this.ClearStateValue("InitialAPNo");

            // The hours box is kept in state so a later request can point its validation message
            // at the same control ID.
            ebInspectionHours = FindControl<EditBox>("ebInspHrs");
            SaveStateValue("ebInspectionHours", ebInspectionHours);
			return res;
		}

		/// <summary>
		/// Opens the initial page using MO
		/// </summary>
		/// <param name="comp">The component we could retrieve some data from</param>
		/// <returns>Result.Success or Result.Failure</returns>
		public Result InitView(IUseApplication comp)
		{
			// Throws if comp is null, because ApplicationNumber is read without a check.
			return InitView(comp.ApplicationNumber);
		}
		/// <summary>
		/// Opens the initial to this page using the
		/// The object that was used to retrieve the view data
		/// key to continue processing .
		/// </summary>
		/// <param name="objKey">The application number to use in creating an Inspection</param>
		/// <returns>Result.Success or Result.Failure</returns>
		public Result InitView(object objKey)
		{
			Result mResult = Result.Success;
			// Throws an InvalidCastException when objKey is not a string or null.
			string appNumber = (string)objKey;

			// save the new application number in the state obj
			SaveStateValue("InitialAPNo", objKey);
			
			mResult = OpenWindow(PagePath + "/CreateUseInspection.aspx", 800, 636);	

			// A null number still opens the window but leaves both components untouched, so the
			// user types the number in.
			if (appNumber != null)
			{
				// get a handle to the component associated with this view
				IInspection objInspection = (IInspection)CompList.GetByID(m_UseInspection);
				// Assumes SetDefaultValues has already added the Inspection component; otherwise
				// GetByID returns null and this line throws.
				objInspection.UseApplication.ApplicationNumber = appNumber;
				IUseApplication objUse = (IUseApplication)CompList.GetByID("UseApplication");
				if (objUse!=null)
					objUse.ApplicationNumber = appNumber;
			}
			return mResult;
		}

    /// <summary>
		/// Sets up the components on the page
		/// </summary>
		/// <returns></returns>
		protected override Result SetDefaultValues()
		{
			Result res = base.SetDefaultValues();
			if (res.IsSuccess)
			{
				if (CompList.GetByID(m_UseInspection) == null)
				{
					CompList.Add("Welririx.CDR.Use.Inspection",m_UseInspection);
				}
				if (CompList.GetByID("UseApplication") == null)
				{
					CompList.Add("Welririx.CDR.Use.UseApplication", "UseApplication");
				}
				// A new component is built on every call but is added only when the slot is empty,
				// so an existing re-inspection keeps its entered data.
				IInspection objReInspection = ServerApplication.NewComponent<IInspection>(this.CurrentUser);
				if (CompList.GetByID(m_UseReInspection) == null)
				{
					CompList.Add(objReInspection, m_UseReInspection);
				}

				IInspectionCodeViolation objUseComplianceInfo = ServerApplication.NewComponent<IInspectionCodeViolation>(this.CurrentUser);
				if (CompList.GetByID(m_UseComplianceInfo) == null)
				{
					CompList.Add(objUseComplianceInfo, m_UseComplianceInfo);
				}
			}
			return res;
		}

		/// <summary>
		/// The busobject collection used to define the main bus. object of the applet
		/// and its refreshing page name, used by session management
		/// </summary>
		/// <param name="BusObjColl">The bus Object Collection</param>
		/// <returns>Result indicating success of failure</returns>
		public override Result GetMainBusObjPageCollection(out BusObjPageCollection BusObjColl)
		{
			BusObjColl = new BusObjPageCollection();
			BusObjColl.Add(new BusObjPageItem("CreateUseInspection.aspx", 
				"Welririx.CDR.Use.UseApplication",
				m_INSP));
			return Result.Success;
		}

    /// <summary>
		/// Clears the state objects kept for page refreshes
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			this.ClearStateValue(m_CURRAPPLTYPE);
			this.ClearStateValue("InitialAPNo");
			this.ClearStateValue(this.SessionPopupSource);
			this.ClearStateValue("SaveInsp");
            this.ClearStateValue("ebInspectionHours");
		}

		protected override void SaveStateSettings()
		{
			base.SaveStateSettings();
            this.SaveStateValue("ebInspectionHours", ebInspectionHours);
		}

		protected override Result RetrieveStateSettings()
		{
			Result result = base.RetrieveStateSettings();
            this.ebInspectionHours = (EditBox)this.GetStateValue("ebInspectionHours");
			return result;
		}

		/// <summary>
		/// Saves the Use Inspection entered on the page
		/// </summary>
		/// <returns>Result indicating success or failure</returns>
		public Result SaveUseInspection()
		{
			Result mResult = Result.Success;
			bool mbInspReIns = false;
			bool mbFailed = false;
			string mSaveInsp = "";

			// SaveInsp is set to "true" by OnReInspectionOkay, so the second pass skips lookup and
			// validation already done on the first; it serves that one pass.
			if(GetStateValue("SaveInsp") != null)
			{
				mSaveInsp = (string)GetStateValue("SaveInsp");
				ClearStateValue("SaveInsp");
			}

			IInspection objUseInspection = (IInspection)CompList.GetByID(m_UseInspection);
			IUseApplication objUse= (IUseApplication)CompList.GetByID("UseApplication");;

			if (objUseInspection != null && objUse!=null)
			{
				if(mSaveInsp.CompareTo("true") != 0)
				{
					string strInspType = "";
					string strInspDesc = "";
					
					strInspType = (string)GetControlValueContaining("ebInspectionType");
					strInspDesc = (string)GetControlValueContaining("ebInspectionDescription");

					objUseInspection.UseApplication.ApplicationNumber = (string)GetControlValue("ebApplicationNumber");
					((BusinessObject) objUseInspection.UseApplication).LoadByID();

					objUseInspection.InspectionType.ApplicationType.ApplicationTypeKey = objUseInspection.UseApplication.ApplicationType.ApplicationTypeKey;

					// With no description yet, the type code is resolved: several matches open a
					// picker and stop the save, one match fills in the description, none falls
					// through to validation.
					if (strInspDesc == "")
					{
						IInspectionTypeCollection objUseInspectionTypes = NewComponent<IInspectionTypeCollection>();
						DBOperativeCollection loadOps = new DBOperativeCollection();
						loadOps.Add(new IDOperativeByCommonID("CDR.Use", "InspectionType.ApplicationType", ComparisonOperator.Equal, objUseInspection.UseApplication.ApplicationType.ApplicationTypeKey));
						// Contains matching means a partial code such as "FIN" can match several
						// types and bring up the picker.
						loadOps.Add(new IDOperativeByCommonID("CDR.Use", "InspectionType.Code", ComparisonOperator.Contains, strInspType));
						objUseInspectionTypes.Load(loadOps);
						if (objUseInspectionTypes.Count > 1)
						{
							mResult += UseInspectionTypePopup();
							return mResult;
						}
						else if (objUseInspectionTypes.Count == 1)
						{
							IInspectionType objUseInspectionType = NewComponent<IInspectionType>();
							// Loads by the code of the single Contains match, which may be
							// longer than the partial code typed.
							objUseInspectionType.Code = objUseInspectionTypes[0].Code;
							objUseInspectionType.ApplicationType.ApplicationTypeKey = objUseInspection.UseApplication.ApplicationType.ApplicationTypeKey;
							objUseInspectionType.Load();
							mResult += SetControlValueContaining("ebInspectionDescription",objUseInspectionType.Description);
					
						}
					}

					mResult += Validate(objUseInspection, objUse, out mbFailed);
				}
		
				// NoDataFound is treated as a stop even though it counts as success.
				if (mResult.IsSuccess && !mResult.IsNoDataFound && !mbFailed)
				{
                    string strHours = Converter.CastToString(GetControlValueContaining("ebInspHrs"));
					string strMsg = LoadLocalString("NegativeHours");
                    // Any minus sign in the hours counts as negative, so "-0" is rejected as well;
                    // nothing is saved then.
                    if (strHours.Length > 0 && strHours.Contains("-"))
					{
                        Page.AddCommand(new CmdSetValidationMsg(ebInspectionHours.ID, strMsg));
						return mResult;
					}

					if(mSaveInsp.CompareTo("true") != 0)
					{
						if(objUseInspection.InspectionResult.Code.Trim() != "")
						{
							if(objUseInspection.InspectionResult.CheckForPartial && objUseInspection.IsPartial)
							{
								mbInspReIns = true;
							}
						}
					
						// A partial or reschedule result opens the re-inspection dialog and
						// returns early; the save resumes through OnReInspectionOkay with SaveInsp
						// set to "true".
						if (mbInspReIns || objUseInspection.InspectionResult.ResultAction == UseInspectionResultAction.Reschedule)
						{
							mResult += OpenModalWindow(PagePath + "/UseReInspection.aspx", 700, 636, "Schedule Re-Inspection");
							return mResult;
						}
					}

					if(objUseInspection.ScheduledDateTime != NullDefault.DateTimeDefault)
					{
						mResult += objUseInspection.CheckScheduleCondition();
					}

					if(mResult.IsSuccess)
					{
						mResult += objUse.AddInspection(objUseInspection);
						if (mResult.HasFailed)
						{
							// This code is the failure AddInspection raises for an inspection type
							// it will not accept, and it is shown on the type box.
							if (mResult.Code == UseApplication.m_InvalidInspectionType)
							{
								mResult += DisplayMessage("InvalidInspType", "ebInspectionType");
							}
						}
						else
						{
							if(mSaveInsp.CompareTo("true") == 0)
							{
								// The re-inspection is recorded only after the main inspection is
								// added, because it goes against the inspection just saved.
								mResult += ScheduleReInspection(objUseInspection);
							}

							if(mResult.IsSuccess)
							{
								// The application moves to its next state only when a result was
								// entered; an inspection with only a schedule leaves the status
								// unchanged.
								if(objUseInspection.InspectionResult.Code.Trim() != "") // was updated
								{
									mResult += objUse.ProcessNextState();
								}

								if (mResult.IsSuccess)
								{
									int appKey = objUseInspection.UseApplication.UseApplicationKey;
									string insKey = objUseInspection.InspectionKey.ToString();
									int insID = objUseInspection.InspectionKey;

									if (ParentDelegate != null )
									{
										CloseView(appKey, null, true, true, appKey, "Successfully created Inspection #", insKey, "", "Welririx.CDR.Use.UseInspectionViewerApplet", insID);	
									}
									else
									{
										ReturnToHomePage();	
										CallChildApplet("Welririx.CDR.Use.UseApplicationStatusApplet", null, true, true, appKey, "Successfully created Inspection #", insKey, "", "Welririx.CDR.Use.UseInspectionViewerApplet", insID);	
									}
								}
							}
						}
					}
				}
			}
			return mResult;
		}

		/// <summary>
		/// Function to validate an Inspection of a Use Application.
		/// </summary>
		/// <param name="objUseInspection">Inspection</param>
		/// <param name="oUse">Use Application</param>
		/// <param name="failed">Whether failed during Validation</param>
		/// <returns>Result</returns>
		public Result Validate(IInspection objUseInspection, IUseApplication oUse, out bool failed)
		{
			Result mResult = Result.Success;
			failed =false;

			if (objUseInspection != null && oUse != null)
			{
				// Validate the inspection type granularity
				if (objUseInspection.InspectionType.InspectionTypeKey >= 1 && objUseInspection.InspectionType.Code.Length >0 && objUseInspection.InspectionType.Code.CompareTo(" ") != 0)
				{
					objUseInspection.InspectionType.ValidateInspectionType();
				}
			
				// If the result is Blank, set the InspectionType to null for proper update first
				if (objUseInspection.InspectionResult.Code.Trim().Equals(NullDefault.StringDefault)) 
				{
					// because is not supposed to update the inspection type
					// alternative is to blank it out
					objUseInspection.InspectionResult.Clear();
					objUseInspection.ResultBy.Clear();
				}	

				if (ValidatePageControls() && mResult.IsSuccess)
				{
					//Check for proper access to record Control Type
					Result mResult1;
					Result mResult2;
                    string strAppType = objUseInspection.InspectionType.ApplicationType.ApplicationType;
					string sInspType = objUseInspection.InspectionType.Code;
					
                    // Both paths must grant access: one for the application type and inspection
                    // type, one for the current application status.
                    string[]	arrAccessId1	=	new string[]	{"CDR", "Use", "Application Types", strAppType, "Inspection", sInspType, "Create Inspection", "Create Inspection"};

					string[]	arrAccessId2	=	new string[]	{"CDR", "Use", "Status Codes", "Inspection", "Create Inspection", "Create", "Status", objUseInspection.UseApplication.UseApplicationStatus.Code };
					CurrentUser.GetAccessId(arrAccessId1, out mResult1);
					CurrentUser.GetAccessId(arrAccessId2, out mResult2);
					
					if (mResult1.IsSuccess && mResult2.IsSuccess)
					{
						if(CurrentUser.HasAccess(arrAccessId1) && CurrentUser.HasAccess(arrAccessId2))
						{					
							// The application is the one whose number the inspection's application now
							// holds.
							if (oUse.ApplicationNumber.CompareTo(objUseInspection.UseApplication.ApplicationNumber) != 0)
							{
								oUse.Clear();
								oUse.ApplicationNumber = objUseInspection.UseApplication.ApplicationNumber;
							}

							if (objUseInspection.AssignedTo != null 
								&& objUseInspection.AssignedTo.EmployeeID.Length > 0 
								&& objUseInspection.AssignedTo.EmployeeID.CompareTo(" ") != 0 
								&& !objUseInspection.AssignedTo.IsInspector)	
							{
								mResult += DisplayMessage("InvalidAssignee", "ebAssignedTo");
								failed = true;
							}

							// Recording a result needs its own pair of rights, checked only when a
							// result code is present.
							arrAccessId1	=	new string[]	{"CDR", "Use", "Application Types", strAppType, "Inspection", sInspType, "Record Inspection Results", "Record Inspection Results"};
							arrAccessId2	=	new string[]	{"CDR", "Use", "Status Codes", "Inspection", "Record Inspection Results", "View", "Status", objUseInspection.UseApplication.UseApplicationStatus.Code};

							if(objUseInspection.InspectionResult.Code.Trim() != "")
							{
								if(!CurrentUser.HasAccess(arrAccessId1) || !CurrentUser.HasAccess(arrAccessId2))
								{
									mResult += DisplayMessage("InvalidResultsAccess", "ebInspectionResult");
									failed = true;
								}
								else
								{
									// Validate the inspection result filter code
									if(!CDRUtils.ValidateFilterCode(CDRProductFamily.Use, CDRFilterCodeGroupType.InspectionResult, objUseInspection.InspectionType.InspectionTypeKey, objUseInspection.InspectionResult.Code, CurrentUser))
									{
										mResult += DisplayMessage("InvalidResult", "ebInspectionResult");
										failed = true;
									}
									// ResultBy always becomes the current user once the rights
									// check passes, even when the filter-code check has just
									// failed.
									objUseInspection.ResultBy.EmployeeID = CurrentUser.Employee.EmployeeID;
								}
							}
						}
						else
						{
							mResult += DisplayMessage("InvalidUserAccessInspType", "ebInspectionType");
							failed = true;
						}
					}
					else
					{
						mResult += DisplayMessage("InvalidInspTypeAccess", "ebInspectionType");
						failed = true;
					}
				}
				else
				{
					failed = true;
				}
			}
			return mResult;
		}
		/// <summary>
		/// Sets properties of schedule re-inspections
		/// </summary>
		/// <param name="objUseInspection"></param>
		/// <returns></returns>
		public Result ScheduleReInspection(IInspection objUseInspection)
		{
			Result mResult = Result.Success;

			IInspection objUseReInspection = (IInspection)CompList.GetByID(m_UseReInspection);
			IInspectionCodeViolation objUseComplianceInfo = (IInspectionCodeViolation)CompList.GetByID(m_UseComplianceInfo);

			if (objUseInspection != null && objUseReInspection != null)
			{
				if (objUseReInspection.ScheduledDateTime != NullDefault.DateTimeDefault 
					&& objUseInspection.InspectionType.ScheduleConditionFormula.HandlerKey > 1)
				{
					object oResult = null;

					mResult = ServerApplication.InvokeSpecificEvent(objUseInspection.InspectionType.ScheduleConditionFormula.HandlerKey, CurrentUser.UserInfo, out oResult, 
						objUseInspection.UseApplication, objUseReInspection);

					// Only an explicit boolean false cancels the re-inspection date; a null or
					// non-bool reply leaves it scheduled.
					if (mResult.IsSuccess && oResult != null && oResult.GetType() == typeof(bool) && (bool) oResult == false)
					{
						objUseReInspection.ScheduledDateTime = NullDefault.DateTimeDefault;
						mResult += DisplayMessage("NotSchedule", "");
					}
				}

				// Runs even when the schedule condition cleared the date, so the result is
				// recorded without a follow-up date.
				mResult += objUseInspection.RecordInspectionResult(objUseReInspection, objUseComplianceInfo);
			}
			
			return mResult;
		}

		/// <summary>
		/// Displays Message
		/// </summary>
		/// <param name="p_strMsgID"></param>
		/// <param name="p_strControlID"></param>
		/// <returns></returns>
		private Result DisplayMessage(string p_strMsgID, string p_strControlID)
		{
			Result mResult = Result.Success;
			string strMsg = NullDefault.StringDefault;
			mResult += ServerApplication.Strings.LoadLocalString(ref strMsg, this, p_strMsgID);

			if (mResult.IsSuccess)
			{
				// An empty control ID shows a warning box; any other ID puts the message next to
				// that control.
				if (p_strControlID.Equals(NullDefault.StringDefault))
				{
					mResult +=OpenMessageBox(strMsg, CmdShowMessageBox.MessageBoxType.Warning);
				}
				else
				{
					mResult += SetValidationMessage(p_strControlID, strMsg);
				}
			}

			return mResult;
		}

		/// <summary>
		/// Bring up a popup window to select a valid Use Application
		/// </summary>
		/// <returns>Result indicating success of failure</returns>
		public Result UseApplicationsPopup()
		{
			Result mRes = Result.Success;
			object[] o = {true};
			// The calling control's ID is kept in session so PopupClosed knows which box receives
			// the selection.
			VContext.Session[SessionPopupSource] = VContext.SourceID;
			//applet to open to make the selection of Use Application
			mRes = CallChildApplet("Welririx.CDR.Use.UseApplicationsPopupApplet", new EventDelegate(this.PopupClosed), o);
			return mRes;
		}

		/// <summary>
		/// Bring up a popup window to select a Use Inspection
		/// </summary>
		/// <returns>Result indicating success of failure</returns>
		public Result UseInspectionTypePopup()
		{
			Result mRes = Result.Success;
			string strInspType ="";
			string strInspDesc ="";
			//
			// Get the old values
			//
			strInspType = (string)GetControlValueContaining("ebInspectionType");
			strInspDesc = (string)GetControlValueContaining("ebInspectionDescription");

			// get a handle to the component associated with this view
			IInspection objUseInspection = (IInspection)CompList.GetByID(m_UseInspection);
			if (objUseInspection != null)
			{
				objUseInspection.UseApplication.ApplicationNumber = (string)GetControlValue("ebApplicationNumber");
				((BusinessObject) objUseInspection.UseApplication).LoadByID();
			}

			//
			// setup the list of parameters we are going to pass the child applet
			//
			VContext.Session[SessionPopupSource] = VContext.SourceID;

			mRes = CallChildApplet("Welririx.CDR.Use.UseInspectionTypePopupApplet", new EventDelegate(InspectionTypePopupClosed), true, objUseInspection, true, strInspType, strInspDesc);

			return mRes;
		}

		/// <summary>
		/// Function to resolve and update the corresponding textboxes with applet popup values.
		/// </summary>
		/// <param name="info">parameters</param>
		/// <returns>Result</returns>
		public Result InspectionTypePopupClosed(params object[] info)
		{
			// The session entry is removed after use, so a second close event for the same popup
			// changes nothing.
			if (info != null && info.Length > 0 && info[0] is GridState && VContext.Session[SessionPopupSource]!= null)
			{
				string strSource = (string) VContext.Session[SessionPopupSource];
				VContext.Session.Remove(SessionPopupSource);

				GridState gridState = info[0] as GridState;
				IInspection uiObj = (IInspection)CompList.GetByID(m_UseInspection);

				if (gridState != null && gridState.SelectedRows.Count > 0)
				{
					foreach (GridState.GridRow row in gridState.SelectedRows)
					{
						foreach(GridState.GridCell cell in row.Cells)
						{
							if (cell.Column.ID != null)
							{
								if(cell.Column.Bind.CompareTo("InspectionType.InspectionTypeKey") == 0)
								{
									// Throws if the cell value is not an integer.
									int InspTypeKey = int.Parse(cell.Value.ToString());
									// Keys of 1 or below are ignored, so only a real type key
									// replaces the one on the inspection.
									if(InspTypeKey > 1 && uiObj != null)
									{
										uiObj.InspectionType.InspectionTypeKey = InspTypeKey;
									}
								}
								else if(cell.Column.Bind.CompareTo("InspectionType.Code") == 0)
								{
									// Code and description are both written to the source control,
									// so the last bound column in the row wins.
									SetControlValue(strSource, cell.Value.ToString());
								}
								else if(cell.Column.Bind.CompareTo("InspectionType.Description") == 0)
								{
									SetControlValue(strSource, cell.Value.ToString());
								}
							}
						}
					}
				}
			}
			return Result.Success;
		}

		/// <summary>
		/// Function to resolve and update the corresponding textboxes with applet popup values.
		/// </summary>
		/// <param name="info">parameters</param>
		/// <returns>Result</returns>
		public Result PopupClosed(params object[] info)
		{
			if (info != null && info.Length > 0 && info[0] is GridState)
			{
				if (VContext.Session[SessionPopupSource]!= null)
				{
					string strSource = (string) VContext.Session[SessionPopupSource];
					VContext.Session.Remove(SessionPopupSource);
					GridState gridState = info[0] as GridState;
					if(gridState.SelectedKey != null)
					{
						return SetControlValue(strSource, Converter.CastToString(gridState.SelectedKey));
					}
				}
			}
			else if (info != null && info.Length > 0 && VContext.Session[SessionPopupSource]!= null)
			{
				string strSource = (string) VContext.Session[SessionPopupSource];
				VContext.Session.Remove(SessionPopupSource);
				SetControlValue(strSource, info[0].ToString());
			}

			return Result.Success;
		}

		/// <summary>
		/// Function to bring Result Code Popup.
		/// </summary>
		/// <returns>Result</returns>
		public Result OnResultCodePopup()
		{
			Result result = Result.Success;
			IInspectionResult inspRes;
			inspRes = (IInspectionResult)ServerApplication.NewComponent("Welririx.CDR.Use.InspectionResult", null, CurrentUser);

			if (inspRes != null)
			{
				inspRes.Code = (string)GetControlValueContaining("ebInspectionResult");
			}

			IInspection objUseInspection = (IInspection)CompList.GetByID(m_UseInspection);
			if(objUseInspection != null)
			{
				VContext.Session[SessionPopupSource] = VContext.SourceID;
				// Throws if inspRes is null, since its Code is read without a check.
				result = CallChildApplet("Welririx.CDR.Use.UseFilterCodePopupApplet", new EventDelegate(this.PopupClosed), CDRFilterCodeGroupType.InspectionResult, objUseInspection.InspectionType.InspectionTypeKey, inspRes.Code);
			}
			return result;
		}

		/// <summary>
		/// Function to bring up Use Inspection Selection Popup.
		/// </summary>
		/// <returns>Result</returns>
		public Result OnUseInspectionPopup()
		{
			Result result = Result.Success;
			object[] objParams = {true};
			try
			{
				// Clear the step number first
				object stepNo = GetControlValueContaining("ebSameTripInspNo");
				// A step number of exactly 1 is cleared before the popup opens; a value that will
				// not parse is cleared too, through the catch.
				if (stepNo != null && Converter.CastToString(stepNo).Length > 0 && int.Parse(Converter.CastToString(stepNo)) == 1)
				{
					SetControlValueContaining("ebSameTripInspNo", "");
				}
			}
			catch
			{
				SetControlValueContaining("ebSameTripInspNo", "");
			}
			VContext.Session[SessionPopupSource] = VContext.SourceID;
			result = CallChildApplet("Welririx.CDR.Use.UseInspectionPopupApplet", new EventDelegate(this.PopupClosed), objParams);
			return result;
		}

		/// <summary>
		/// Confirms the re-inspection settings and closes the modal view
		/// so that the inspection is saved.
		/// </summary>
		/// <returns>Result indicating success or failure</returns>
		public Result OnReInspectionOkay()
		{
			Result mResult = Result.Success;
			bool mbSkip = true;

			if (ValidatePageControls())
			{
				IInspection objReInspection = (IInspection)CompList.GetByID(m_UseReInspection);
				if (objReInspection != null)
				{
					// A blank or single-space assignee leaves the re-inspection unassigned; a
					// non-inspector blocks the close and shows a warning.
					if(objReInspection.AssignedTo != null 
						&& objReInspection.AssignedTo.EmployeeID.Length > 0 
						&& objReInspection.AssignedTo.EmployeeID.CompareTo(" ") != 0 )
					{
						if(objReInspection.AssignedTo.IsInspector)
						{
							objReInspection.IsAssigned = true;
						}
						else
						{
							mbSkip = false;
							mResult += DisplayMessage("InvalidAssignee", "");
						}
					}
					else
					{
						objReInspection.IsAssigned = false;
					}

					if(mbSkip)
					{
						// Closing calls SaveUseInspection again; the SaveInsp flag set next tells
						// it to skip validation and schedule the re-inspection.
						mResult = CloseModalView("SaveUseInspection");
						SaveStateValue("SaveInsp", "true"); //this a flag to save the inspection later
					}
				}
			}
			return mResult;
		}

		/// <summary>
		/// Close the popup modal window
		/// </summary>
		/// <returns></returns>
		public Result OnCancelClick()
		{
			return CloseModalView(false);
		}
	}

}
