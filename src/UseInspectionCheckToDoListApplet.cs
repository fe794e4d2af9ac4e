/*
 * Supplies a to-do list of inspections assigned to an employee that have no recorded result and
 * whose use application has not expired. InitializeToDoListGrid builds the grid columns and saves
 * the grid and inspector IDs in state. UpdateToDoListGrid and the reload path refill the rows from
 * ReturnDataTable, the one place the query is built. The Record Results command calls
 * OnRecordResult, which opens a child applet for the selected inspection key. When that child
 * closes, RecordResultClosed reloads the list so that resolved inspections drop out, and
 * CleanUpStateSettings clears every state value written here.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Linq.Expressions;
using System.Web.UI.WebControls;

using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.Core.AccessControl;
using Welririx.CDR.Use;
using Welririx.Property;
using Welririx.Resources;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.Use
{
	public class UseInspectionCheckToDoListApplet : VisualApplet, IToDoList
	{
		#region Private Constants
		/// <summary>
		/// Key under which the Inspection component is held in CompList, and the tag of the page
		/// item in GetMainBusObjPageCollection.
		/// </summary>
		private const string m_INSP = "Inspection";
		/// <summary>
		/// Used as the state key that holds the display grid ID, not as the ID of a control.
		/// </summary>
		private const string m_INSP_GRID_ID = "gUseInspections";

		#endregion

		#region Private Variables
		/// <summary>
		/// Grid ID written by SetToDoListGridId and read by LoadNotResolvedInspection to pick which
		/// grid a reload fills.
		/// </summary>
		private string m_DispGridId
		{
			get{return GetStateValue(m_INSP_GRID_ID) as string;}
			set{SaveStateValue(m_INSP_GRID_ID,value);}
		}
		#endregion

		#region Protected Operations
		/// <summary>
		/// Resets the component list and seeds it with a new Inspection already assigned to the
		/// current user's employee; each step runs only if the one before succeeded, and a null
		/// component is simply not added.
		/// </summary>
		protected override Result SetDefaultValues()
		{
			Result aResult = Result.Success;
			try
			{
				aResult = base.SetDefaultValues();
				if(aResult.IsSuccess)
				{
					aResult = this.CompList.Clear();
				}
				if(aResult.IsSuccess)
				{
					IInspection aInspection = (IInspection)ServerApplication.NewComponent("Welririx.CDR.Use.Inspection", null, this.CurrentUser);
					if(aInspection != null)
					{
						aInspection.AssignedTo.EmployeeID = this.CurrentUser.Employee.EmployeeID;
						CompList.Add(aInspection, m_INSP);
					}
				}
			}
			catch (Exception ex)
			{
				// Exceptions go to an error box; the returned Result is whatever the last
				// completed step set.
				OpenErrorBox(ex);
			}
			return aResult;
		}

		/// <summary>
		/// Clears every state value this applet writes: the display grid ID, the GridID and
		/// InspectorID saved by InitializeToDoListGrid, and CurrentPage.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings ();
			this.ClearStateValue(m_INSP_GRID_ID);
			this.ClearStateValue("CurrentPage");
			this.ClearStateValue("InspectorID");
			this.ClearStateValue("GridID");
		}
		#endregion
		#region Exposed Methods
		/// <summary>
		/// Return the BusObjPageCollection for this applet
		/// </summary>
		/// <param name="BusObjColl">Out: the resulting BusObjPageCollection will be built into this obj.</param>
		/// <returns>The Success Result or an Error Result</returns>
		public override Result GetMainBusObjPageCollection(out BusObjPageCollection BusObjColl)
		{	
			// Registers a single page, UseInspectionCheckToDoList.aspx, tagged with the same
			// Inspection key used in CompList.
			BusObjColl = new BusObjPageCollection();
			BusObjColl.Add (new BusObjPageItem("UseInspectionCheckToDoList.aspx","Welririx.CDR.Use", m_INSP));
			return Result.Success;
		}

		/// <summary>
		/// Called to initialize an IToDoList applet
		/// </summary>
		/// <param name="key">The object to initialize this list</param>
		/// <returns></returns>
		public Result InitView(Object key)
		{
			// Nothing to prepare here; the key is ignored.
			return Result.Success;
		}

		/// <summary>
		/// Called when the result button is clicked for an item (must be implemented if
		/// the initial default action command is set)
		/// </summary>
		/// <param name="sGridId">The Grid ID</param>
		/// <returns></returns>
		public Result OnRecordResult(string sGridId)
		{
			Result aResult = Result.Success;
			// sGridId names the grid whose selection is acted on; its GridState comes from the
			// view's control values.
			GridState aGrid = GetControlValue(sGridId) as GridState;
			Int32 iKey = 0;
			// The grid's KeyColumn is APUSEINSPKEY, declared Int32 in InitializeToDoListGrid,
			// which the unboxing cast below depends on; with no selection iKey stays 0.
			Object oKey = aGrid.SelectedKey;
			if(oKey != null)
				iKey = (Int32)oKey;
			// Only keys above 1 open the child applet; no selection gives 0 and is skipped, and
			// the method still returns Success.
			if(iKey > 1) 
			{
				// When the child applet closes, RecordResultClosed runs and reloads the list so the
				// inspection with its recorded result drops out.
				CallChildApplet("Welririx.CDR.Use.UseInspectionRecordResultApplet",
					new EventDelegate(RecordResultClosed), new object[]{iKey});
			}
			return aResult;
		}

		/// <summary>
		/// Refreshes the addresses grid, or every grid of the view when that grid is not present
		/// </summary>
		/// <returns></returns>
		public Result RefreshCurrentGrid()
		{
			// The fallback branch returns NoDataFound even after refreshing grids; only the
			// gAddressesGrid branch returns the result of AddCommand.
			Result aResult = Result.NoDataFound;
			object control = GetControlValue("gAddressesGrid");
			if(control is GridState)
			{
				((GridState)control).Refresh(true);
				aResult = Page.AddCommand(new CmdModifyGrid("gAddressesGrid"));
			}
			else
			{
				// Fallback: walks every control value of the view and refreshes each one that is a
				// GridState, skipping all other values.
				IDictionaryEnumerator keys = VContext.ControlValues.GetEnumerator();
				if(keys != null)
					while (keys.MoveNext())
				{
					if(keys.Value is GridState)
					{
						GridState aGrid = keys.Value as GridState;
						aGrid.Refresh(true);
					}
				}
			}
			return aResult;
		}


		/// <summary>
		/// Called to initialize an IToDoList Grid (also called when the Refresh command is selected)
		/// </summary>
		/// <param name="gridId">ID of the grid</param>
		/// <param name="gstate">The GridState object</param>
		/// <param name="user">AccessUser for the current logon</param>
		/// <param name="parameters">The Applet key as well as any other parameters passed from the System Library</param>
		/// <returns></returns>
		public Result UpdateToDoListGrid(string gridId, GridState gstate, IAccessUser user, StringDictionary parameters)
		{
			// gridId and parameters are unused, rows always come from the given user's employee,
			// and Success is returned whatever ReturnDataTable reports.
			DataTablePager dt = null;
			ReturnDataTable(user.Employee.EmployeeID, out dt);
			gstate.AddData(dt, false);
			return Result.Success;
		}

		/// <summary>
		/// Called to initialize an ToDoList Grid to store which grid to display
		/// </summary>
		/// <param name="gridId">ID of the grid</param>
		/// <returns></returns>
		public Result SetToDoListGridId(string gridId)
		{
			// This ID picks the grid that LoadNotResolvedInspection fills on reload; when it is
			// null, the GridState path falls back to the GridID saved by InitializeToDoListGrid.
			m_DispGridId = gridId;
			return Result.Success;
		}

		/// <summary>
		/// Called to initialize an IToDoList Grid
		/// </summary>
		/// <param name="grid">The grid to be initialized</param>
		/// <param name="user">AccessUser for the current logon</param>
		/// <param name="parameters">The Applet key as well as any other parameters passed from the System Library</param>
		/// <returns>Result</returns>
		public Result InitializeToDoListGrid(Grid grid, IAccessUser user, System.Collections.Specialized.StringDictionary parameters)
		{
			// Columns are rebuilt from scratch on each call, so repeated initialization does not
			// stack duplicates.
			grid.Columns.Clear();
			grid.UseBindForId = true;
			grid.MultiSelect = false;
			grid.SortColumn = "SCHEDDTTM";
			// GridID and InspectorID are kept for later reloads and cleared in
			// CleanUpStateSettings; GridID is the fallback used by LoadDataTableToGridState.
			SaveStateValue("GridID", grid.ID);
			string sEmployeeId = user.Employee.EmployeeID;
			SaveStateValue("InspectorID", sEmployeeId);

			DataTablePager aDataTable = null;
			// The rows are fetched here but bound only at the end, once all columns and KeyColumn
			// exist.
			ReturnDataTable(user.Employee.EmployeeID, out aDataTable);
 
			// Each column's third argument is one of the common IDs that ReturnDataTable selects,
			// so keep the two lists in step when adding a column.
			GridColumn aColumn = new GridColumn("APUSEINSPKEY", "Inspection #", "Inspection.InspectionKey");
			aColumn.DataType = DataType.Int32;
			aColumn.ZoomColumn = "APUSEINSPKEY";
			aColumn.DecimalPlaces = 0;
			aColumn.Moniker = "Welririx.CDR.Use.Inspection";
			aColumn.Zoom = "Welririx.CDR.Use.UseInspectionViewerApplet";
			grid.Columns.Add(aColumn);
 
			// The address columns are not in ReturnDataTable's fixed list; they are added there by
			// IAddress.GetSearchParams, and this column points at the address columns applet in
			// Compact mode.
			aColumn = new GridColumn("ADDRKEY", "Address", "Inspection.UseApplication.Address");
			aColumn.SourceMoniker = "Welririx.Property.AddressColumnsApplet";
			aColumn.SourceMode = "Compact";
			aColumn.Moniker = "Welririx.CDR.Use.Inspection";
			grid.Columns.Add(aColumn);
 
			aColumn = new GridColumn("LOC", "Location", "Inspection.Location");
			aColumn.Moniker = "Welririx.CDR.Use.Inspection";
			grid.Columns.Add(aColumn);
 
			aColumn = new GridColumn("INSPTYPE", "Inspection Type", "Inspection.InspectionType.Code");
			aColumn.Moniker = "Welririx.CDR.Use.Inspection";
			grid.Columns.Add(aColumn);
 
			aColumn = new GridColumn("TYPENO", "Inspection Type #", "Inspection.InspectionTypeNumber");
			aColumn.Moniker = "Welririx.CDR.Use.Inspection";
			grid.Columns.Add(aColumn);
 
			aColumn = new GridColumn("SCHEDDTTM", "Scheduled On", "Inspection.ScheduledDateTime");
			aColumn.Moniker = "Welririx.CDR.Use.Inspection";
			grid.Columns.Add(aColumn);
 
			aColumn = new GridColumn("APNO", "A/P #", "Inspection.UseApplication.ApplicationNumber");
			// APUSEKEY is supplied by the hidden column added below.
			aColumn.ZoomColumn = "APUSEKEY";
			aColumn.Zoom = "Welririx.CDR.Use.UseApplicationViewerApplet";
			aColumn.Moniker = "Welririx.CDR.Use.Inspection";
			aColumn.Width = Unit.Pixel(100);
			grid.Columns.Add(aColumn);
 
			aColumn = new GridColumn("APTYPE", "Application Type", "Inspection.UseApplication.ApplicationType.ApplicationType");
			aColumn.Moniker = "Welririx.CDR.Use.Inspection";
			grid.Columns.Add(aColumn);
 
			aColumn = new GridColumn("APUSEKEY", "", "Inspection.UseApplication.UseApplicationKey");
			aColumn.HideAlways = true;
			aColumn.Moniker = "Welririx.CDR.Use.Inspection";
			grid.Columns.Add(aColumn);
 
			// Makes the inspection number the grid key, which is the value OnRecordResult passes
			// to the record result applet.
			grid.KeyColumn = "APUSEINSPKEY";
 
			grid.AddData(aDataTable);
			return Result.Success;
		}

		/// <summary>
		/// Called to populate a command bar of an IToDoList Grid
		/// </summary>
		/// <param name="commands">Command Collection to be populated</param>
		/// <returns></returns>
		public Result PopulateToDoListActionCommands(MenuCommandCollection commands)
		{
			// The second argument names the handler, so it must match the OnRecordResult method
			// name.
			commands.Add(new MenuCommand("Record Results", "OnRecordResult"));
			return Result.Success;
		}
		#endregion
		
		#region Private Methods
		/// <summary>
		/// Validate the component before moving to next tab
		/// </summary>
		/// <returns></returns>
		public Result OnValidate()
		{
			// No validation is done, so every call succeeds.
			return Result.Success;
		}
		/// <summary>
		/// Reloads the unresolved inspections of the selected inspector
		/// </summary>
		/// <returns></returns>
		public Result ReloadInspection()
		{
			Result aResult = Result.Success;
			try 
			{
				// The inspector chosen in ebInspector; when it is null or blank,
				// LoadNotResolvedInspection falls back to the current user.
				object oInspector = GetControlValue("ebInspector");
				string sInspectorID = null;
				if (oInspector != null)
				{
					sInspectorID = oInspector.ToString();
				}
				aResult = LoadNotResolvedInspection(sInspectorID);
			}
			catch (Exception e)
			{
				OpenErrorBox (e);
			}
			return aResult;
		}
		/// <summary>
		/// Callback passed to CallChildApplet in OnRecordResult; its arguments are ignored and it
		/// only reloads the list.
		/// </summary>
		public Result RecordResultClosed(params Object[] obj)
		{
			return ReloadInspection();
		}
		/// <summary>
		/// Opens the inspector search popup
		/// </summary>
		/// <returns></returns>
		public Result InspectorPopupSearch()
		{
			// Opens the inspector popup over Employee.EmployeeID, with SystemPopupClosed as its
			// close handler.
			return CallChildApplet ("Welririx.Resources.InspectorPopupApplet", new EventDelegate(SystemPopupClosed),
				true, true, "Welririx.Resources.Employee", "Employee.EmployeeID");
		}

		private Result LoadNotResolvedInspection(string sEmployeeID)
		{
			Result aResult = Result.Success;
			try
			{
				// InViewPage picks the target: the live Grid control on a view page, otherwise the
				// GridState held in the control values.
				bool isInAppletView = this.InViewPage;
				DataTablePager aDataTable = null;
				// Null, empty or blank IDs fall back to the current user's employee; for example "
				// " trims to length 0 and takes that path.
				if(sEmployeeID == null || sEmployeeID.Trim().Length == 0)
				{
					sEmployeeID = this.CurrentUser.Employee.EmployeeID ;
				}
				aResult = ReturnDataTable(sEmployeeID, out aDataTable);

				if(aResult.IsSuccess)
				{
					if(isInAppletView)
					{
						aResult = LoadDataTableToGrid(aDataTable, m_DispGridId);
					}
					else
					{
						aResult = LoadDataTableToGridState(aDataTable, m_DispGridId);
					}
				}
			}
			catch (Exception e)
			{
				OpenErrorBox (e);
			}
			return aResult;
		}

		private Result LoadDataTableToGrid(DataTablePager table, string sGridName)
		{
			Result aResult = Result.Success;
			try
			{
				// The explicit cast throws for a control of another type and lets null through to
				// the check below, which then yields error 32004.
				Welririx.UI.Web.Controls.Grid intGrid =
					(Welririx.UI.Web.Controls.Grid) FindControl(sGridName);

				if ( table != null && intGrid != null )
				{
					aResult = intGrid.AddData(table);
				}
				else
				{
					aResult = new Result (32004, ResultSeverity.Error,
						"Invalid data table or grid found while loading search results.");
				}
			}
			catch (Exception e)
			{
				OpenErrorBox (e);
			}
			return aResult;
		}
		private Result LoadDataTableToGridState(DataTablePager table, string sGridName)
		{
			Result aResult = Result.Success;
			try
			{
				// With no display grid ID set, the GridID saved by InitializeToDoListGrid is used
				// instead.
				if(sGridName == null)
				{
					sGridName = (string)this.GetStateValue("GridID");
				}
				GridState intGrid = GetControlValue(sGridName) as GridState;
				if ( table != null && intGrid != null )
				{
					aResult = intGrid.AddData(table);

	
				}
				else
				{
					aResult = new Result (32004, ResultSeverity.Error,
						"Invalid data table or grid found while loading search results.");
				}
			}
			catch (Exception e)
			{
				OpenErrorBox (e);
			}
			return aResult;

		}
		/// <summary>
		/// Builds and runs the single query behind every fill of the list; dt stays null unless the
		/// select succeeds, and any failed schema step returns its Result at once.
		/// </summary>
		private Result ReturnDataTable(string sEmployeeID, out DataTablePager dt)
		{
			Result aResult = Result.Success;
			dt = null;
			try
			{
				// Columns to return, listed by common ID; the grid columns in
				// InitializeToDoListGrid refer to these same IDs.
				DBOperativeCollection intRetGroup = new DBOperativeCollection();
				intRetGroup.Add(new IDOperativeByCommonID("CDR.Use", "Inspection.InspectionKey"));
				intRetGroup.Add(new IDOperativeByCommonID("CDR.Use", "Inspection.InspectionType.Code"));
				intRetGroup.Add(new IDOperativeByCommonID("CDR.Use", "Inspection.InspectionTypeNumber"));
				intRetGroup.Add(new IDOperativeByCommonID("CDR.Use", "Inspection.UseApplication.ApplicationNumber"));
				intRetGroup.Add(new IDOperativeByCommonID("CDR.Use", "Inspection.UseApplication.ApplicationType.ApplicationType"));
				intRetGroup.Add(new IDOperativeByCommonID("CDR.Use", "Inspection.ScheduledDateTime"));
				intRetGroup.Add(new IDOperativeByCommonID("CDR.Use", "Inspection.Location"));
				intRetGroup.Add(new IDOperativeByCommonID("CDR.Use", "Inspection.UseApplication.UseApplicationKey"));
				// The Address component adds its own search columns for the application's address
				// to the return group.
				IAddress intAddr = (IAddress)ServerApplication.NewComponent ("Welririx.Property.Address", null, this.CurrentUser);
				aResult = intAddr.GetSearchParams ("CDR.Use", 
					"Inspection.UseApplication.Address",
					intRetGroup, null, null,false,false);

				DBOperativeCollection intWhereClause = new DBOperativeCollection();
				// Row filter, with all parts joined by And: the inspection must be assigned to the
				// given employee.
				intWhereClause.Add(new IDOperativeByCommonID(
					"CDR.Use", "Inspection.AssignedTo",ComparisonOperator.Eq,sEmployeeID));

				// Only inspections whose result is a single space match, so recording a result
				// takes a row out of the list.
				IDOperativeByCommonID iOpResult = new IDOperativeByCommonID("CDR.Use","Inspection.InspectionResult"
					,ComparisonOperator.Eq," ");
				intWhereClause.Add(iOpResult);
				DBOperativeCollection intOpColl = new DBOperativeCollection();
				
				// The two expiry tests are joined by Or inside a nested group that joins the outer
				// filter with And, so an application that expires after today or has no expiry
				// passes, while one that expired yesterday does not.
				intOpColl.Add<IInspection>(x => x.UseApplication.ExpireDateTime > ServerApplication.GetDateToday());
				intOpColl.Add<IInspection>(x => x.UseApplication.ExpireDateTime == null);
				intWhereClause.Add(new IDOpNestCollection(intOpColl, Concatinator.Or, Concatinator.And));
				DataSource intSource = new DataSource ();
				if (intSource != null)
				{
					// The schema starts from the use application, and each later call adds to that
					// same schema by ref.
					SchemaLoader intSchemaLoader = ServerApplication.GetSchemaLoader(this.CurrentUser.GetProvider ());
					CDBSchema intSchema = null;
					aResult = intSchemaLoader.GenerateSchemaByCommonID(
						"CDR.Use", "Inspection.UseApplication", ref intSchema);
					if (!aResult.IsSuccess)
						return aResult;
					aResult = intSchemaLoader.AddToSchemaByCommonID(
						"CDR.Use", "Inspection.UseApplication.ApplicationType", ref intSchema);
					if (!aResult.IsSuccess)
						return aResult;
					aResult = intAddr.AddTablesToSchema(intSchemaLoader, 
						"CDR.Use","Inspection.UseApplication.Address", ref intSchema);
					if (!aResult.IsSuccess)
						return aResult;
					aResult = intSchemaLoader.AddToSchemaByCommonID(
						"CDR.Use", "Inspection.InspectionType", ref intSchema);
					if (!aResult.IsSuccess)
						return aResult;
					// The data source uses the current user's provider, the same one the schema
					// loader was taken from.
					aResult = intSource.Init (intSchema,this.CurrentUser.GetProvider ());
					if (aResult.IsSuccess)
					{
						DataSetPager aPager = null;
						aResult = intSource.Select_AsSingleTable (
							intRetGroup,intWhereClause,null, ref aPager);
						if (aResult.IsSuccess)
						{
							// The pager's first table holds the selected rows and is handed back
							// as a DataTablePager.
							dt = aPager.Tables[0] as DataTablePager;
						}
					}
				}
			}
			catch (Exception e)
			{
				OpenErrorBox (e);
			}
			return aResult;
		}
		#endregion
	}
}
