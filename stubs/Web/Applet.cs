// Stand-in for the maker's framework, written from its callers in the Use inspections module.
// Applets: the life cycle (SetDefaultValues, InitView, InitialLoad, state save, retrieve and clean-up),
// state values, control values by decorated ID, commands, and views: windows, modal windows and child
// applets as plain navigation, the opener called back by name when a child or a modal closes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.UI.Web
{
	public class ViewInfo
	{
		public string Path;
		public bool Modal;
		public string Title;
	}

	/// <summary>The commands an applet gives its page.</summary>
	public class CommandQueue
	{
		private readonly Applet m_Applet;

		public CommandQueue(Applet applet)
		{
			m_Applet = applet;
		}

		public Result AddCommand(Command command)
		{
			CmdShowMessageBox box = command as CmdShowMessageBox;
			if (box != null) AppletHost.AddMessage(box.Message);
			else if (command.Lasting) m_Applet.LastingCommands.Add(command);
			else m_Applet.PendingCommands.Add(command);
			return Result.Success;
		}

		public System.Web.UI.Control FindControl(string id)
		{
			return m_Applet.FindControl(id);
		}
	}

	public class Applet
	{
		private readonly Dictionary<string, object> m_State = new Dictionary<string, object>();
		internal readonly List<ViewInfo> Views = new List<ViewInfo>();
		internal readonly List<Command> PendingCommands = new List<Command>();
		internal readonly List<Command> LastingCommands = new List<Command>();
		/// <summary>Values the applet set for controls, applied when their view next renders.</summary>
		internal readonly Dictionary<string, object> PendingValues = new Dictionary<string, object>();
		/// <summary>User controls loaded into containers and tabs (container ID to view path).</summary>
		internal readonly Dictionary<string, string> DynamicViews = new Dictionary<string, string>();
		/// <summary>What each view looked like when last shown (controls hidden or disabled), so a return to it shows the same.</summary>
		internal readonly Dictionary<string, Dictionary<string, bool[]>> ViewSnapshots = new Dictionary<string, Dictionary<string, bool[]>>();
		/// <summary>The Bind path of each bound control of the view, by client ID.</summary>
		public readonly Dictionary<string, string> ControlBinds = new Dictionary<string, string>();
		private CommandQueue m_Page;

		public Applet()
		{
			CompList = new ComponentList();
			ChildDelegates = new List<VisualDelegate>();
			VContext = new VisualContext { Session = SessionValues.Current, InstanceId = Guid.NewGuid().ToString("N").Substring(0, 12) };
			PageValidationMode = PageValidationMode.Automatic;
		}

		#region Properties
		public string Moniker
		{
			get { return GetType().FullName; }
		}

		public VisualContext VContext { get; set; }
		public ComponentList CompList { get; private set; }
		public IAccessUser CurrentUser { get; set; }
		public string DefaultTitle { get; set; }
		public bool IsClean { get; set; }
		public PageValidationMode PageValidationMode { get; set; }
		public bool PerformToWindow { get; set; }
		public VisualDelegate ParentDelegate { get; set; }
		public List<VisualDelegate> ChildDelegates { get; private set; }
		internal bool NeedsInitialLoad { get; set; }
		/// <summary>Counts the changes of view, so a page knows when it no longer shows the current one.</summary>
		internal int ViewVersion { get; set; }
		/// <summary>Callbacks and closing calls that run when this applet's view shows again.</summary>
		internal readonly List<Func<Result>> PendingCalls = new List<Func<Result>>();
		internal bool Closed { get; set; }

		/// <summary>Views are found from the web root.</summary>
		public string PagePath
		{
			get { return "~"; }
		}

		protected virtual string PageUrl
		{
			get { return null; }
		}

		public CommandQueue Page
		{
			get { return m_Page ?? (m_Page = new CommandQueue(this)); }
		}

		public ViewInfo CurrentView
		{
			get { return Views.Count == 0 ? null : Views[Views.Count - 1]; }
		}

		/// <summary>True while the page being served is this applet's own view.</summary>
		public bool InViewPage
		{
			get
			{
				Controls.Page page = VContext.Page as Controls.Page;
				return page != null && page.ServedApplet == this && !(page is ToDoPage);
			}
		}
		#endregion

		#region Life cycle
		protected virtual Result SetDefaultValues()
		{
			CompList.Owner = CurrentUser;
			return Result.Success;
		}

		public virtual Result InitView()
		{
			return PageUrl == null ? Result.Success : SetViewPage(PageUrl);
		}

		public virtual Result InitView(object key)
		{
			return InitView();
		}

		protected virtual Result InitialLoad()
		{
			return Result.Success;
		}

		protected virtual void CleanUpStateSettings()
		{
		}

		protected virtual void SaveStateSettings()
		{
		}

		protected virtual void SaveStateSettings(bool final)
		{
			SaveStateSettings();
		}

		protected virtual Result RetrieveStateSettings()
		{
			return Result.Success;
		}

		public virtual Result GetMainBusObjPageCollection(out BusObjPageCollection busObjColl)
		{
			busObjColl = new BusObjPageCollection();
			return Result.Success;
		}

		public virtual Result OnValidate()
		{
			return Result.Success;
		}

		protected virtual Result LoadPrimaryComponent()
		{
			return Result.Success;
		}

		internal Result DoSetDefaultValues()
		{
			return SetDefaultValues();
		}

		internal Result DoInitialLoad()
		{
			NeedsInitialLoad = false;
			Result r = LoadPrimaryComponent();
			return r + InitialLoad();
		}

		internal Result DoRetrieveState()
		{
			return RetrieveStateSettings();
		}

		internal void DoSaveState()
		{
			SaveStateSettings(true);
		}

		internal Result DoDeleteGridRows(GridState gs)
		{
			return DeleteGridRows(gs);
		}

		/// <summary>Starts the applet: default values, then the InitView that fits the arguments.</summary>
		public Result Start(object[] args)
		{
			Result r = SetDefaultValues();
			if (!r.IsSuccess) return r;
			return Invoke("InitView", args ?? new object[0]);
		}

		/// <summary>Calls a public method by name with the arguments that fit one of its overloads.</summary>
		public Result Invoke(string method, object[] args)
		{
			args = args ?? new object[0];
			MethodInfo best = null;
			object[] call = null;
			foreach (MethodInfo m in GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance).Where(x => x.Name == method))
			{
				object[] fitted = Fit(m.GetParameters(), args);
				if (fitted == null) continue;
				if (best == null || Specificity(m, args) > Specificity(best, args))
				{
					best = m;
					call = fitted;
				}
			}
			if (best == null) return new Result(3101, ResultSeverity.Error, GetType().Name + " has no " + method + " for " + args.Length + " argument(s)");
			try
			{
				object result = best.Invoke(this, call);
				return result as Result ?? Result.Success;
			}
			catch (TargetInvocationException e)
			{
				throw new InvalidOperationException(method + " failed: " + e.InnerException.Message, e.InnerException);
			}
		}

		private static int Specificity(MethodInfo m, object[] args)
		{
			ParameterInfo[] ps = m.GetParameters();
			int score = 0;
			for (int i = 0; i < ps.Length && i < args.Length; i++)
			{
				if (args[i] != null && ps[i].ParameterType == args[i].GetType()) score += 3;
				else if (ps[i].ParameterType != typeof(object)) score += 1;
			}
			if (ps.Length > 0 && ps[ps.Length - 1].IsDefined(typeof(ParamArrayAttribute), false)) score -= 1;
			return score;
		}

		private static object[] Fit(ParameterInfo[] ps, object[] args)
		{
			bool isParams = ps.Length > 0 && ps[ps.Length - 1].IsDefined(typeof(ParamArrayAttribute), false);
			if (isParams && !(args.Length == ps.Length && (args[args.Length - 1] == null || ps[ps.Length - 1].ParameterType.IsInstanceOfType(args[args.Length - 1]))))
			{
				if (args.Length < ps.Length - 1) return null;
				object[] call = new object[ps.Length];
				for (int i = 0; i < ps.Length - 1; i++)
				{
					if (!Fits(ps[i].ParameterType, args[i])) return null;
					call[i] = args[i];
				}
				Type elem = ps[ps.Length - 1].ParameterType.GetElementType();
				Array rest = Array.CreateInstance(elem, args.Length - ps.Length + 1);
				for (int i = ps.Length - 1; i < args.Length; i++)
				{
					if (!Fits(elem, args[i])) return null;
					rest.SetValue(args[i], i - ps.Length + 1);
				}
				call[ps.Length - 1] = rest;
				return call;
			}
			if (ps.Length != args.Length) return null;
			for (int i = 0; i < ps.Length; i++)
				if (!Fits(ps[i].ParameterType, args[i])) return null;
			return (object[])args.Clone();
		}

		private static bool Fits(Type t, object value)
		{
			if (value == null) return !t.IsValueType;
			return t.IsInstanceOfType(value);
		}
		#endregion

		#region State
		public void SaveStateValue(string key, object value)
		{
			m_State[key] = value;
		}

		public object GetStateValue(string key)
		{
			object v;
			return key != null && m_State.TryGetValue(key, out v) ? v : null;
		}

		public void ClearStateValue(string key)
		{
			if (key != null) m_State.Remove(key);
		}
		#endregion

		#region Components
		public object NewComponent(string moniker)
		{
			return ServerApplication.NewComponent(moniker, null, CurrentUser);
		}

		public object NewComponent(string moniker, object user)
		{
			return ServerApplication.NewComponent(moniker, null, user ?? CurrentUser);
		}

		public T NewComponent<T>()
		{
			return ServerApplication.NewComponent<T>(CurrentUser);
		}
		#endregion

		#region Control values
		/// <summary>The control value key that is the name, or ends with it after a naming container's prefix.</summary>
		internal string FindKey(string name, bool containing)
		{
			if (name == null) return null;
			if (VContext.ControlValues.ContainsKey(name)) return name;
			foreach (object k in VContext.ControlValues.Keys)
			{
				string key = k.ToString();
				if (key.EndsWith("_" + name) || key.EndsWith("$" + name)) return key;
			}
			if (!containing) return null;
			foreach (object k in VContext.ControlValues.Keys)
				if (k.ToString().IndexOf(name, StringComparison.Ordinal) >= 0) return k.ToString();
			return null;
		}

		/// <summary>An applet that shows a record of its opener's list also reads the opener's control values.</summary>
		protected virtual bool SeesOpenerValues
		{
			get { return false; }
		}

		private Applet Opener
		{
			get { return SeesOpenerValues && ParentDelegate != null ? ParentDelegate.Applet : null; }
		}

		public object GetControlValue(string name)
		{
			string key = FindKey(name, false);
			if (key == null && Opener != null) return Opener.GetControlValue(name);
			return key == null ? null : VContext.ControlValues[key];
		}

		public object GetControlValueContaining(string name)
		{
			string key = FindKey(name, true);
			if (key == null && Opener != null) return Opener.GetControlValueContaining(name);
			return key == null ? null : VContext.ControlValues[key];
		}

		public T GetControlValueContaining<T>(string name) where T : class
		{
			return GetControlValueContaining(name) as T;
		}

		/// <summary>Sets a control's value; a bound control passes it on to its component.</summary>
		public Result SetControlValue(string key, object value)
		{
			if (key == null) return Result.NoDataFound;
			VContext.ControlValues[key] = value;
			PendingValues[key] = value;
			IValueControl control = FindControl(key) as IValueControl;
			if (control != null && !string.IsNullOrEmpty(control.Bind)) BindingPath.SetValue(CompList, control.Bind, value);
			return Result.Success;
		}

		public Result SetControlValueContaining(string name, object value)
		{
			string key = FindKey(name, true);
			return key == null ? Result.NoDataFound : SetControlValue(key, value);
		}

		/// <summary>The full key of a control value, or null when the view has no such control.</summary>
		public string GetDecoratedName(string id)
		{
			string key = FindKey(id, false);
			if (key != null) return key;
			Control c = FindControl(id);
			if (c == null && Opener != null) return Opener.GetDecoratedName(id);
			return c == null ? null : c.ClientID;
		}

		public Control FindControl(string id)
		{
			if (id == null || VContext.Page == null) return null;
			return FindIn(VContext.Page, id);
		}

		public T FindControl<T>(string id) where T : Control
		{
			return FindControl(id) as T;
		}

		internal static Control FindIn(Control root, string id)
		{
			if (root.ID == id || (root.ID != null && root.ClientID == id)) return root;
			foreach (Control c in root.Controls)
			{
				Control found = FindIn(c, id);
				if (found != null) return found;
			}
			return null;
		}

		public Result ShowControl(string id, bool show)
		{
			return SetControlAttribute(id, "Visible", show);
		}

		public Result SetControlAttribute(string id, string attribute, object value)
		{
			if (id == null) return Result.NoDataFound;
			return Page.AddCommand(new CmdSetControlAttribute(id, attribute, value));
		}

		public Result SetValidationMessage(string id, string message)
		{
			if (id == null) return Result.NoDataFound;
			return Page.AddCommand(new CmdSetValidationMsg(id, message));
		}

		/// <summary>Checks the required and typed boxes of the page; a failing box gets its message.</summary>
		public bool ValidatePageControls()
		{
			if (VContext.Page == null) return true;
			bool ok = true;
			foreach (EditBox box in BindingPath.All<EditBox>(VContext.Page))
			{
				if (!box.Visible || !box.Enabled && box.Required) continue;
				string text = (box.Text ?? "").Trim();
				string msg = null;
				if (box.Required && text.Length == 0) msg = "A value is required.";
				else if (text.Length > 0 && box.DataType == DataType.Int32 && !int.TryParse(text, out int _)) msg = "A whole number is expected.";
				else if (text.Length > 0 && (box.DataType == DataType.Date || box.DataType == DataType.DateTime) && Converter.CastToDateTime(text) == NullDefault.DateTimeDefault) msg = "A date is expected.";
				if (msg != null)
				{
					ok = false;
					SetValidationMessage(box.ClientID, msg);
				}
			}
			return ok;
		}
		#endregion

		#region Messages and strings
		public Result OpenMessageBox(string message)
		{
			return OpenMessageBox(message, CmdShowMessageBox.MessageBoxType.Information);
		}

		public Result OpenMessageBox(string message, CmdShowMessageBox.MessageBoxType type)
		{
			return Page.AddCommand(new CmdShowMessageBox(message, type));
		}

		public void OpenErrorBox(Exception e)
		{
			Console.Error.WriteLine(e);
			AppletHost.AddMessage("Error: " + e.Message);
		}

		public Result LoadLocalString(ref string text, string id)
		{
			return ServerApplication.Strings.LoadLocalString(ref text, this, id);
		}

		public string LoadLocalString(string id)
		{
			string text = NullDefault.StringDefault;
			ServerApplication.Strings.LoadLocalString(ref text, this, id);
			return text;
		}

		public string LoadLocalString(string id, params object[] args)
		{
			return string.Format(LoadLocalString(id), args);
		}
		#endregion

		#region Views and navigation
		private Result SetView(string path, bool modal, string title)
		{
			if (modal && Views.Count > 0) Views.Add(new ViewInfo { Path = path, Modal = true, Title = title });
			else
			{
				Views.Clear();
				Views.Add(new ViewInfo { Path = path, Modal = modal, Title = title ?? DefaultTitle });
				DynamicViews.Clear();
			}
			LastingCommands.Clear();
			NeedsInitialLoad = true;
			ViewVersion++;
			AppletHost.Activate(this);
			return Result.Success;
		}

		protected Result InitView(bool modal, string path)
		{
			return SetView(path, false, DefaultTitle);
		}

		protected Result InitView(bool modal, bool searchOnLoad, string path)
		{
			return SetView(path, false, DefaultTitle);
		}

		public Result OpenWindow(string path, int width, int height)
		{
			return SetView(path, false, DefaultTitle);
		}

		public Result OpenModalWindow(string path, int width, int height, string title)
		{
			return SetView(path, true, title);
		}

		public Result SetViewPage(string path)
		{
			return SetView(path, false, DefaultTitle);
		}

		/// <summary>
		/// Closes the open modal view, or else the applet: the opener's callback gets the values when the
		/// opener's view shows again, as a browser posts the close to the opener's page.
		/// </summary>
		public Result CloseView(params object[] values)
		{
			if (Views.Count > 1)
			{
				PopView();
				return Result.Success;
			}
			Closed = true;
			CleanUpStateSettings();
			AppletHost.Remove(this);
			VisualDelegate parent = ParentDelegate;
			if (parent != null && parent.Applet != null && !parent.Applet.Closed)
			{
				AppletHost.Activate(parent.Applet);
				EventDelegate callback = parent.Callback;
				if (callback != null) parent.Applet.PendingCalls.Add(() => callback(values));
				return Result.Success;
			}
			if (AppletHost.Active == this) AppletHost.Activate(null);
			return Result.Success;
		}

		private void PopView()
		{
			Views.RemoveAt(Views.Count - 1);
			LastingCommands.Clear();
			ViewVersion++;
			NeedsInitialLoad = false;
			AppletHost.Activate(this);
		}

		/// <summary>Closes the modal view; the named method of this applet then runs with the rest of the values.</summary>
		public Result CloseModalView(params object[] values)
		{
			values = values ?? new object[0];
			if (Views.Count > 1)
			{
				PopView();
				if (values.Length > 0 && values[0] is string)
				{
					string method = (string)values[0];
					object[] args = values.Skip(1).ToArray();
					PendingCalls.Add(() => Invoke(method, args));
				}
				return Result.Success;
			}
			return CloseView(values);
		}

		public void ReturnToHomePage()
		{
			Views.Clear();
			Closed = true;
			CleanUpStateSettings();
			AppletHost.Remove(this);
			AppletHost.Activate(null);
		}

		/// <summary>Starts a child applet by moniker; the callback is called when it closes.</summary>
		public Result CallChildApplet(string moniker, EventDelegate callback, params object[] args)
		{
			Applet child = AppletHost.Create(moniker, CurrentUser);
			if (child == null) return new Result(3102, ResultSeverity.Error, "No applet " + moniker);
			child.ParentDelegate = new VisualDelegate { AppletID = VContext.InstanceId, Moniker = Moniker, Callback = callback, Applet = this };
			ChildDelegates.Add(new VisualDelegate { AppletID = child.VContext.InstanceId, Moniker = moniker, Applet = child });
			return child.Start(args);
		}

		/// <summary>A public property of the applet behind a delegate, read by name.</summary>
		public object GetDelegateProperty(VisualDelegate del, string property)
		{
			if (del == null || del.Applet == null) return null;
			PropertyInfo p = del.Applet.GetType().GetProperty(property);
			return p == null ? null : p.GetValue(del.Applet, null);
		}

		/// <summary>Loads a user control into a container of the view, in place of what it held.</summary>
		public Result SwapView(string containerId, string path, out CmdSwapView command)
		{
			command = new CmdSwapView(containerId, path);
			DynamicViews[containerId] = path;
			Controls.Page page = VContext.Page as Controls.Page;
			if (page != null) page.LoadDynamicView(containerId, path);
			return Result.Success;
		}

		/// <summary>Fills a tab with a user control.</summary>
		public Result FillTab(string sourceId, string tabId, string path)
		{
			CmdSwapView cmd;
			return SwapView(tabId ?? sourceId, path, out cmd);
		}

		/// <summary>Opens a search view in a plain search applet; its pick goes to the callback.</summary>
		public Result OpenCustomSearchWindow(EventDelegate callback, bool modal, bool searchOnLoad, string path)
		{
			return CallChildApplet("Welririx.Search.SearchApplet", callback, modal, searchOnLoad, path);
		}

		/// <summary>The default delete of ticked grid rows: each row's item of the bound collection is deleted.</summary>
		protected virtual Result DeleteGridRows(GridState gs)
		{
			Result r = Result.Success;
			IEnumerable items = gs.Bind == null ? null : BindingPath.GetValue(CompList, gs.Bind) as IEnumerable;
			if (items == null) return Result.NoDataFound;
			foreach (object key in gs.DeletedKeys)
			{
				foreach (object item in items)
				{
					BusinessObject bo = item as BusinessObject;
					if (bo != null && key != null && Equals(Convert.ToString(bo.KeyValue), Convert.ToString(key)))
					{
						r += bo.Delete();
						break;
					}
				}
			}
			IBusinessObjectCollection coll = items as IBusinessObjectCollection;
			if (coll != null) coll.Load();
			gs.Refresh(true);
			return r;
		}
		#endregion
	}

	public class VisualApplet : Applet
	{
		/// <summary>Calls a method of the applet that the context names.</summary>
		public static Result CallEventProc(VisualContext context, string method, object[] args, bool post)
		{
			Applet applet = AppletHost.Get(context.AppletID);
			if (applet == null) return Result.NoDataFound;
			return applet.Invoke(method, args ?? new object[0]);
		}

		/// <summary>The popup of a system search (an inspector) closed: its pick goes to the box that opened it.</summary>
		public Result SystemPopupClosed(params object[] info)
		{
			if (info == null || info.Length == 0 || VContext.SourceID == null) return Result.Success;
			GridState gs = info[0] as GridState;
			object value = gs != null ? gs.SelectedKey : info[0];
			if (value == null) return Result.Success;
			return SetControlValue(VContext.SourceID, Converter.CastToString(value));
		}
	}

	public class ChildVisualApplet : VisualApplet
	{
	}

	/// <summary>An applet contained in a container of another applet's view.</summary>
	public class ContainedVisualApplet : VisualApplet
	{
		/// <summary>The key of its container that the applet was started on.</summary>
		internal object StartKey { get; set; }

		public override Result InitView(object key)
		{
			return Result.Success;
		}

		/// <summary>Loads this applet's view into the container.</summary>
		public virtual Result InitViewEx(object key, UserControlContainer ucc)
		{
			Result r = InitView(key);
			if (ucc != null && PageUrl != null)
			{
				Control view = ucc.LoadView(PageUrl);
				Views.Clear();
				Views.Add(new ViewInfo { Path = PageUrl });
			}
			return r;
		}
	}

	/// <summary>An applet that shows one record of its opener's grid, with previous and next.</summary>
	public class InfoViewerApplet : VisualApplet
	{
		private const string m_GridName = "InfoViewerGridName";
		private const string m_Current = "InfoViewerCurrentKey";

		protected override bool SeesOpenerValues
		{
			get { return true; }
		}

		public virtual Result InitInfoViewer(object key, string componentName)
		{
			return Result.Success;
		}

		/// <summary>Shows another record: its view loads again.</summary>
		public virtual Result InfoNextButtonClicked(object val, bool windowClosed)
		{
			SaveStateValue(m_Current, val);
			NeedsInitialLoad = true;
			ViewVersion++;
			return Result.Success;
		}

		public virtual Result InfoPreviousButtonClicked(object val, bool windowClosed)
		{
			SaveStateValue(m_Current, val);
			NeedsInitialLoad = true;
			ViewVersion++;
			return Result.Success;
		}

		/// <summary>Next: the key of the row after the current one in the opener's grid.</summary>
		public Result OnInfoNext()
		{
			object key = Neighbour(1);
			return key == null ? OpenMessageBox("This is the last record of the list.") : InfoNextButtonClicked(key, false);
		}

		public Result OnInfoPrevious()
		{
			object key = Neighbour(-1);
			return key == null ? OpenMessageBox("This is the first record of the list.") : InfoPreviousButtonClicked(key, false);
		}

		private object Neighbour(int step)
		{
			GridState gs = GetControlValue(GetStateValue(m_GridName) as string) as GridState;
			object current = GetStateValue(m_Current) ?? GetStateValue("InfoViewerInitVal");
			if (gs == null || current == null) return null;
			int at = gs.Rows.FindIndex(r => Convert.ToString(r.Key) == Convert.ToString(current));
			if (at < 0 || at + step < 0 || at + step >= gs.Rows.Count) return null;
			return gs.Rows[at + step].Key;
		}

		/// <summary>Lets the contained applets reload from the components that changed.</summary>
		protected Result ToChildApplets()
		{
			Result r = Result.Success;
			foreach (VisualDelegate child in ChildDelegates)
			{
				if (child.Applet != null && !child.Applet.Closed && child.Applet.GetType().GetMethod("ReloadInspectionsGrid") != null)
					r += child.Applet.Invoke("ReloadInspectionsGrid", new object[0]);
			}
			return r;
		}
	}
}
