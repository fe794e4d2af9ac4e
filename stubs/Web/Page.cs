// Stand-in for the maker's framework, written from its callers in the Use inspections module.
// Page base classes. A page serves one applet (query string "inst") and the applets contained in its
// view: it gathers the posted control values, binds them to each owner applet's components, runs the
// waiting callbacks and the posted command (an applet method), then moves to whatever view is shown
// now, or renders its own view with the applets' commands applied.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using AppletBase = Welririx.UI.Web.Applet;

namespace Welririx.UI.Web.Controls
{
	public class Page : System.Web.UI.Page
	{
		private readonly Dictionary<string, string> m_ValidationMessages = new Dictionary<string, string>();
		private readonly List<AppletBase> m_Contained = new List<AppletBase>();
		private bool m_Redirected;
		private int m_ViewVersion;
		private string m_Messages;

		public string HeaderTitle { get; set; }

		/// <summary>The moniker of the applet that a page names as its own; opened directly, the page starts it.</summary>
		public string Applet { get; set; }

		/// <summary>The applet instance this request serves.</summary>
		public AppletBase ServedApplet { get; protected set; }

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			if (ServedApplet == null) ServedApplet = AppletHost.Get(Request.QueryString["inst"]);
			if (ServedApplet == null && !string.IsNullOrEmpty(Applet) && !IsPostBack) StartOwnApplet();
			if (ServedApplet != null)
			{
				ServedApplet.VContext.Page = this;
				ServedApplet.VContext.Session = SessionValues.Current;
				AppletHost.Activate(ServedApplet);
				m_ViewVersion = ServedApplet.ViewVersion;
				// A page that no longer shows the applet's current view moves on to it.
				if (!string.IsNullOrEmpty(AppRelativeVirtualPath) && ServedApplet.CurrentView != null && !string.Equals(ServedApplet.CurrentView.Path, AppRelativeVirtualPath, StringComparison.OrdinalIgnoreCase)) m_ViewVersion = -1;
			}
		}

		protected override void OnInitComplete(EventArgs e)
		{
			base.OnInitComplete(e);
			if (ServedApplet == null) return;
			LoadContainedApplets(this);
			foreach (KeyValuePair<string, string> view in ServedApplet.DynamicViews.ToList()) LoadDynamicView(view.Key, view.Value);
		}

		/// <summary>Starts the applet the page names; one that opens no view of its own is shown in this page.</summary>
		private void StartOwnApplet()
		{
			AppletBase started = AppletHost.Create(Applet, null);
			if (started == null) return;
			Result r = started.Start(new object[0]);
			if (r.HasFailed) AppletHost.AddMessage(r.Description);
			if (started.CurrentView == null && !started.Closed) started.SetViewPage(AppRelativeVirtualPath);
			m_Redirected = true;
			Response.Redirect(AppletHost.Absolute(AppletHost.UrlOf(AppletHost.Active)), false);
			Context.ApplicationInstance.CompleteRequest();
		}

		/// <summary>Loads a user control into the container with this ID.</summary>
		public void LoadDynamicView(string containerId, string path)
		{
			Control container = AppletBase.FindIn(this, containerId);
			if (container == null) return;
			string id = (container.ID ?? "c") + "_v";
			UserControl existing = container.FindControl(id) as UserControl;
			if (existing != null && string.Equals(existing.AppRelativeVirtualPath, path, StringComparison.OrdinalIgnoreCase)) return;
			container.Controls.Clear();
			Control view = LoadControl(path);
			view.ID = id;
			container.Controls.Add(view);
			LoadContainedApplets(view);
		}

		/// <summary>A container naming an applet (its Moniker attribute) holds that applet's own view.</summary>
		private void LoadContainedApplets(Control root)
		{
			foreach (UserControlContainer ucc in BindingPath.All<UserControlContainer>(root).ToList())
			{
				string moniker = ucc.Attributes["Moniker"];
				if (string.IsNullOrEmpty(moniker)) continue;
				ContainedVisualApplet child = ServedApplet.ChildDelegates.Select(d => d.Applet).OfType<ContainedVisualApplet>().FirstOrDefault(a => a.Moniker == moniker && !a.Closed);
				if (child == null)
				{
					child = (ContainedVisualApplet)AppletHost.Create(moniker, ServedApplet.CurrentUser);
					child.ParentDelegate = new VisualDelegate { AppletID = ServedApplet.VContext.InstanceId, Moniker = ServedApplet.Moniker, Applet = ServedApplet };
					ServedApplet.ChildDelegates.Add(new VisualDelegate { AppletID = child.VContext.InstanceId, Moniker = moniker, Applet = child });
					child.DoSetDefaultValues();
					child.VContext.Page = this;
					child.StartKey = ContainedKey(ucc);
					child.InitViewEx(child.StartKey, ucc);
					child.NeedsInitialLoad = true;
				}
				else
				{
					child.VContext.Page = this;
					if (child.CurrentView != null && ucc.Controls.Count == 0) ucc.LoadView(child.CurrentView.Path);
					// The container's key changed (the applet shows another record): the child starts again on it.
					object key = ContainedKey(ucc);
					if (Convert.ToString(key) != Convert.ToString(child.StartKey))
					{
						child.StartKey = key;
						child.InitView(key);
						child.NeedsInitialLoad = true;
					}
				}
				child.VContext.Session = SessionValues.Current;
				if (!m_Contained.Contains(child)) m_Contained.Add(child);
			}
		}

		/// <summary>The key a contained applet starts with: the value its container's KeyBind names.</summary>
		private object ContainedKey(UserControlContainer ucc)
		{
			string bind = ucc.Attributes["KeyBind"];
			return bind == null ? null : BindingPath.GetValue(ServedApplet.CompList, bind);
		}

		private IEnumerable<AppletBase> Served
		{
			get
			{
				yield return ServedApplet;
				foreach (AppletBase a in m_Contained) yield return a;
			}
		}

		/// <summary>The applet whose view holds the control: a contained applet's container, else the page's applet.</summary>
		private AppletBase Owner(Control c)
		{
			for (Control p = c; p != null; p = p.Parent)
			{
				UserControlContainer ucc = p as UserControlContainer;
				if (ucc != null && !string.IsNullOrEmpty(ucc.Attributes["Moniker"]))
				{
					AppletBase owner = m_Contained.FirstOrDefault(a => a.Moniker == ucc.Attributes["Moniker"]);
					if (owner != null) return owner;
				}
			}
			return ServedApplet;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			if (ServedApplet == null) return;
			try
			{
				Gather(IsPostBack);
				foreach (AppletBase a in Served) a.DoRetrieveState();
				if (!IsPostBack && !ServedApplet.NeedsInitialLoad) RestoreSnapshot();
				if (!IsPostBack)
				{
					AppletBase next;
					while ((next = Served.FirstOrDefault(a => a.NeedsInitialLoad)) != null)
					{
						next.VContext.Page = this;
						ReportFailure(next.DoInitialLoad());
						LoadTabs(next);
						Grid toDoGrid = AppletBase.FindIn(this, ToDoPage.GridId) as Grid;
						if (next is IToDoList && next == ServedApplet && toDoGrid != null) ToDoPage.Prepare((IToDoList)next, toDoGrid);
					}
				}
				foreach (AppletBase a in Served.ToList()) RunPendingCalls(a);
				if (IsPostBack) RunCommand();
				foreach (AppletBase a in Served.ToList()) a.DoSaveState();
			}
			catch (Exception ex)
			{
				ServedApplet.OpenErrorBox(ex.InnerException ?? ex);
			}
			AppletBase active = AppletHost.Active;
			if (active != ServedApplet || ServedApplet.ViewVersion != m_ViewVersion)
			{
				m_Redirected = true;
				Response.Redirect(AppletHost.Absolute(AppletHost.UrlOf(active)), false);
				Context.ApplicationInstance.CompleteRequest();
			}
		}

		/// <summary>Runs the callbacks that wait for this view: closed children's and closed modal views'.</summary>
		private void RunPendingCalls(AppletBase a)
		{
			while (a.PendingCalls.Count > 0)
			{
				Func<Result> call = a.PendingCalls[0];
				a.PendingCalls.RemoveAt(0);
				a.VContext.Page = this;
				ReportFailure(call());
			}
		}

		private static void ReportFailure(Result r)
		{
			if (r != null && r.HasFailed && !string.IsNullOrEmpty(r.Description)) AppletHost.AddMessage(r.Description);
		}

		/// <summary>Tabs whose Moniker is the applet and that hold nothing yet get their content from its Method.</summary>
		private void LoadTabs(AppletBase applet)
		{
			foreach (TabPage tab in BindingPath.All<TabPage>(this).ToList())
			{
				if (tab.Moniker != applet.Moniker || string.IsNullOrEmpty(tab.Method) || tab.Controls.OfType<UserControl>().Any()) continue;
				if (applet.GetType().GetMethod(tab.Method) == null) continue;
				applet.VContext.SourceID = tab.ClientID;
				ReportFailure(applet.Invoke(tab.Method, new object[] { tab.ID }));
			}
		}

		/// <summary>Control values by client ID: posted ones go to the bound components; else from the components.</summary>
		private void Gather(bool posted)
		{
			foreach (Grid grid in BindingPath.All<Grid>(this))
			{
				AppletBase a = Owner(grid);
				GridState gs = a.VContext.ControlValues[grid.ClientID] as GridState;
				grid.State = gs ?? grid.State;
				grid.State.Components = a.CompList;
				if (!string.IsNullOrEmpty(grid.Bind)) RowsFromCollection(a, grid);
				if (posted) grid.State.ApplyPost(grid.PostedSelection, false);
				if (posted && grid.Editable) grid.ReadEditor(Request.Form, a.VContext.ControlValues);
				a.VContext.ControlValues[grid.ClientID] = grid.State;
			}
			foreach (IValueControl c in BindingPath.All<IValueControl>(this))
			{
				AppletBase a = Owner((Control)c);
				if (!string.IsNullOrEmpty(c.Bind)) a.ControlBinds[c.ClientID] = c.Bind;
				if (posted && ((WebControl)c).Enabled && ((Control)c).Visible)
				{
					a.VContext.ControlValues[c.ClientID] = c.Value;
					if (IsBound(a, c)) BindingPath.SetValue(a.CompList, c.Bind, c.Value);
				}
				else if (!posted)
				{
					object v = ControlShows(a, c);
					c.Value = v;
					a.VContext.ControlValues[c.ClientID] = v;
				}
			}
		}

		private static bool IsBound(AppletBase a, IValueControl c)
		{
			return !string.IsNullOrEmpty(c.Bind) && a.CompList.GetByID(c.Bind.Split('.')[0]) != null;
		}

		private static object ControlShows(AppletBase a, IValueControl c)
		{
			object pending;
			if (a.PendingValues.TryGetValue(c.ClientID, out pending)) return pending;
			if (IsBound(a, c))
			{
				object v = BindingPath.GetValue(a.CompList, c.Bind);
				if (c is CheckBox) return Converter.CastToBool(v);
				return Display(v);
			}
			return a.VContext.ControlValues.ContainsKey(c.ClientID) ? a.VContext.ControlValues[c.ClientID] : c.Value;
		}

		public static string Display(object v)
		{
			if ((v is int && (int)v <= 0) || (v is double && (double)v == 0) || (v is string && ((string)v).Trim().Length == 0)) return "";
			return Converter.CastToString(v);
		}

		/// <summary>A grid bound to a collection shows the collection's items; ticks stay with their keys.</summary>
		private static void RowsFromCollection(AppletBase a, Grid grid)
		{
			GridState gs = grid.State;
			IEnumerable items = BindingPath.GetValue(a.CompList, grid.Bind) as IEnumerable;
			List<object> selectedKeys = gs.SelectedRows.Select(r => r.Key).ToList();
			gs.Rows.Clear();
			gs.SelectedRows.Clear();
			if (items == null) return;
			foreach (object item in items)
			{
				GridState.GridRow row = new GridState.GridRow();
				BusinessObject bo = item as BusinessObject;
				row.Key = bo == null ? null : GridState.TypedKey(bo.KeyValue);
				foreach (GridState.GridColumnState col in gs.Columns)
					row.Cells.Add(new GridState.GridCell { Column = col, Value = col.Bind == null ? null : BindingPath.GetFrom(item, col.Bind.Split('.'), 0) });
				gs.Rows.Add(row);
				if (selectedKeys.Any(k => Equals(Convert.ToString(k), Convert.ToString(row.Key)))) gs.SelectedRows.Add(row);
			}
		}

		/// <summary>The posted command "Method|SourceID|argument" runs on the applet whose view holds the source.</summary>
		private void RunCommand()
		{
			string cmd = Request.Form["__cmd"];
			if (string.IsNullOrEmpty(cmd)) return;
			string[] parts = cmd.Split(new[] { '|' }, 3);
			string method = parts[0];
			string source = parts.Length > 1 ? parts[1] : null;
			Control src = source == null ? null : AppletBase.FindIn(this, source);
			// A button that the page showed hidden or disabled cannot be pressed.
			Dictionary<string, bool[]> shown;
			bool[] state;
			if (src is Button && ServedApplet.ViewSnapshots.TryGetValue(SnapshotKey, out shown) && shown.TryGetValue(src.ClientID, out state) && !(state[0] && state[1])) return;
			AppletBase target = src == null ? ServedApplet : Owner(src);
			target.VContext.SourceID = source;
			if (method == "__DeleteGridRows")
			{
				GridState gs = target.VContext.ControlValues[source] as GridState;
				if (gs != null)
				{
					gs.ApplyPost(gs.SelectedRows.Select(r => gs.Rows.IndexOf(r)).ToList(), true);
					ReportFailure(target.DoDeleteGridRows(gs));
				}
				return;
			}
			if (method == ToDoPage.RefreshCommand)
			{
				Grid toDoGrid = AppletBase.FindIn(this, ToDoPage.GridId) as Grid;
				if (target is IToDoList && toDoGrid != null) ReportFailure(ToDoPage.Refresh((IToDoList)target, toDoGrid));
				return;
			}
			if (method == "__MapDrawer")
			{
				MapDrawer map = src as MapDrawer;
				if (map != null) ReportFailure(target.Invoke(map.Method, new object[] { Drawn(map, target) }));
				return;
			}
			if (method == "__EditRow" || method == "__NewRow" || method == "__CancelRow" || method == "__SaveRow")
			{
				GridState gs = target.VContext.ControlValues[source] as GridState;
				if (gs == null) return;
				if (method == "__EditRow") gs.Edit(gs.Rows[int.Parse(parts[2])]);
				else if (method == "__NewRow") gs.Edit(null);
				else if (method == "__CancelRow") gs.EndEdit();
				else ReportFailure(SaveEditor(target, gs));
				return;
			}
			if (method == "__Zoom")
			{
				ReportFailure(Zoom(target, source, parts.Length > 2 ? parts[2] : ""));
				return;
			}
			object[] args = parts.Length > 2 ? new object[] { TypedArgument(parts[2]) } : new object[0];
			ReportFailure(target.Invoke(method, args));
		}

		/// <summary>Saves the editor row into the item of the grid's collection with its key, or a new item.</summary>
		private static Result SaveEditor(AppletBase target, GridState gs)
		{
			GridState.GridRow editor = gs.EditorRow;
			IBusinessObjectCollection items = BindingPath.GetValue(target.CompList, gs.Bind) as IBusinessObjectCollection;
			if (editor == null || items == null) return Result.NoDataFound;
			BusinessObject item = items.Cast<object>().OfType<BusinessObject>().FirstOrDefault(i => editor.Key != null && Convert.ToString(i.KeyValue) == Convert.ToString(editor.Key));
			bool added = item == null;
			if (added) item = (BusinessObject)ServerApplication.NewComponent(EntityInfo.ItemTypeOf(items.GetType()), target.CurrentUser);
			EntityInfo info = EntityInfo.Of(item.GetType());
			foreach (GridState.GridCell cell in editor.Cells)
			{
				string bind = cell.Column.Bind;
				if (string.IsNullOrEmpty(bind) || (!added && bind == info.Key.Name)) continue;
				PropertyMap map = info.Map(bind.Split('.')[0]);
				if (map == null || (map.Kind == MapKind.Reference && bind.Split('.').Length > 1 && EntityInfo.Of(map.Target).Key.Name != bind.Split('.')[1])) continue;
				BindingPath.SetOn(item, bind.Split('.'), 0, cell.Value);
			}
			Result r = added ? item.Insert() : item.Update();
			if (!r.IsSuccess) return r;
			if (added)
			{
				MethodInfo add = items.GetType().GetMethod("Add");
				if (add != null) add.Invoke(items, new object[] { item });
			}
			gs.EndEdit();
			return r;
		}

		/// <summary>A zoom link of a grid cell opens the column's zoom applet on the row's zoom column value.</summary>
		private static Result Zoom(AppletBase target, string gridId, string cell)
		{
			GridState gs = target.VContext.ControlValues[gridId] as GridState;
			string[] at = cell.Split(':');
			if (gs == null || at.Length != 2) return Result.NoDataFound;
			GridState.GridColumnState col = gs.Columns[int.Parse(at[0])];
			GridState.GridRow row = gs.Rows[int.Parse(at[1])];
			object value;
			if (col.ZoomColumn == null || !row.Data.TryGetValue(col.ZoomColumn, out value)) value = row.Cells.First(c => c.Column == col).Value;
			return target.CallChildApplet(col.Zoom, null, GridState.TypedKey(value));
		}

		/// <summary>The components the map drawer stand-in stands for: those whose keys were typed in it.</summary>
		private static ComponentList Drawn(MapDrawer map, AppletBase applet)
		{
			ComponentList drawn = new ComponentList();
			foreach (string key in (map.Keys ?? "").Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries))
			{
				BusinessObject bo = applet.NewComponent(map.Moniker) as BusinessObject;
				EntityInfo info = EntityInfo.Of(bo.GetType());
				info.Key.Property.SetValue(bo, BindingPath.ConvertTo(key, info.Key.Property.PropertyType), null);
				Result r = bo.LoadByKey();
				if (r.IsSuccess && !r.IsNoDataFound) drawn.Add(bo, key);
			}
			return drawn;
		}

		private static object TypedArgument(string text)
		{
			int n;
			return int.TryParse(text, out n) ? (object)n : text;
		}

		public string ValidationMessageFor(Control control)
		{
			string msg;
			if (m_ValidationMessages.TryGetValue(control.ClientID, out msg)) return msg;
			if (control.ID != null && m_ValidationMessages.TryGetValue(control.ID, out msg)) return msg;
			return null;
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			if (m_Redirected) return;
			List<string> messages = AppletHost.TakeMessages();
			// The messages block is added when the page renders, after the controls' state is saved.
			if (messages.Count > 0 && Form != null)
				m_Messages = "<div class=\"messages\" id=\"messages\">" + string.Join("", messages.Select(m => "<p class=\"message\">" + HttpUtility.HtmlEncode(m) + "</p>")) + "</div>";
			if (ServedApplet == null) return;
			Grid actionsGrid = AppletBase.FindIn(this, ToDoPage.GridId) as Grid;
			if (ServedApplet is IToDoList && actionsGrid != null) ToDoPage.AddActions((IToDoList)ServedApplet, actionsGrid);
			foreach (Grid grid in BindingPath.All<Grid>(this))
			{
				AppletBase a = Owner(grid);
				if (!string.IsNullOrEmpty(grid.Bind)) RowsFromCollection(a, grid);
				// Links for commands the owner applet has no method for are not offered.
				if (!string.IsNullOrEmpty(grid.AddMethod) && a.GetType().GetMethod(grid.AddMethod) == null) grid.State.CanAdd = false;
				if (!string.IsNullOrEmpty(grid.EditMethod) && a.GetType().GetMethod(grid.EditMethod) == null) grid.State.CanEdit = false;
				// Nor is a delete that the owner neither does its own way nor gave the grid.
				if (!grid.State.DeleteSet && a.GetType().GetMethod("DeleteGridRows", BindingFlags.NonPublic | BindingFlags.Instance).DeclaringType == typeof(AppletBase)) grid.State.CanDelete = false;
				GridState.GridRow editor = grid.State.EditorRow;
				if (editor != null)
					foreach (GridState.GridCell cell in editor.Cells)
					{
						object pending;
						if (cell.Column.Bind != null && a.PendingValues.TryGetValue(grid.EditorName(cell.Column), out pending)) cell.Value = pending;
					}
				a.VContext.ControlValues[grid.ClientID] = grid.State;
			}
			foreach (IValueControl c in BindingPath.All<IValueControl>(this))
			{
				AppletBase a = Owner((Control)c);
				// A look-up the owner has no method for is not offered; a box that only looks up goes with it.
				EditBox box = c as EditBox;
				if (box != null && !string.IsNullOrEmpty(box.PopupMethod) && a.GetType().GetMethod(box.PopupMethod) == null)
				{
					box.PopupMethod = null;
					if (string.IsNullOrEmpty(box.Bind)) box.Visible = false;
				}
				if (a.PendingValues.ContainsKey(c.ClientID) || IsBound(a, c)) c.Value = ControlShows(a, c);
				a.VContext.ControlValues[c.ClientID] = c.Value;
			}
			foreach (AppletBase a in Served)
			{
				a.PendingValues.Clear();
				foreach (Command cmd in a.LastingCommands.Concat(a.PendingCommands).ToList()) Apply(cmd);
				a.PendingCommands.Clear();
			}
			// A control that a label names goes with its label when the label is hidden.
			foreach (System.Web.UI.WebControls.Label label in BindingPath.All<System.Web.UI.WebControls.Label>(this))
			{
				Control labelled = string.IsNullOrEmpty(label.AssociatedControlID) || label.Visible ? null : label.NamingContainer.FindControl(label.AssociatedControlID);
				if (labelled != null) labelled.Visible = false;
			}
			if (Header != null) Title = HeaderTitle ?? (ServedApplet.CurrentView == null ? null : ServedApplet.CurrentView.Title) ?? ServedApplet.DefaultTitle ?? Title;
		}

		private Control Find(string id)
		{
			if (id == null) return null;
			Control c = AppletBase.FindIn(this, id);
			if (c == null && id.EndsWith("_Outer")) c = AppletBase.FindIn(this, id.Substring(0, id.Length - 6));
			return c;
		}

		private void Apply(Command command)
		{
			if (command is CmdSetValidationMsg)
			{
				CmdSetValidationMsg m = (CmdSetValidationMsg)command;
				// Several messages for one control are all shown.
				string shown;
				if (m.ControlID != null && m_ValidationMessages.TryGetValue(m.ControlID, out shown) && !shown.Contains(m.Message)) m_ValidationMessages[m.ControlID] = shown + " " + m.Message;
				else if (m.ControlID != null) m_ValidationMessages[m.ControlID] = m.Message;
			}
			else if (command is CmdSetInternalButtonDisabled)
			{
				CmdSetInternalButtonDisabled d = (CmdSetInternalButtonDisabled)command;
				Control container = d.ContainerID == null ? this : (Find(d.ContainerID) ?? this);
				WebControl button = AppletBase.FindIn(container, d.ButtonID) as WebControl;
				if (button != null) button.Enabled = !d.Disabled;
			}
			else if (command is CmdSetControlAttribute)
			{
				CmdSetControlAttribute a = (CmdSetControlAttribute)command;
				Control c = Find(a.ControlID);
				if (c == null) return;
				if (a.Attribute == "Visible")
				{
					c.Visible = Converter.CastToBool(a.Value);
					return;
				}
				PropertyInfo p = c.GetType().GetProperty(a.Attribute);
				if (p != null && p.CanWrite) p.SetValue(c, BindingPath.ConvertTo(a.Value, p.PropertyType), null);
				else if (c is WebControl) ((WebControl)c).Attributes[a.Attribute] = Converter.CastToString(a.Value);
			}
			else if (command is CmdShowTab)
			{
				CmdShowTab t = (CmdShowTab)command;
				Control tab = Find(t.TabPageID);
				if (tab != null) tab.Visible = t.Show;
			}
			else if (command is CmdInvokeMethod)
			{
				CmdInvokeMethod m = (CmdInvokeMethod)command;
				Control c = Find(m.ControlID);
				MethodInfo mi = c == null ? null : c.GetType().GetMethod(m.Method, Type.EmptyTypes);
				if (mi != null) mi.Invoke(c, null);
			}
		}

		private string SnapshotKey
		{
			get { return ServedApplet.CurrentView == null ? "" : ServedApplet.CurrentView.Path; }
		}

		/// <summary>Keeps which controls the applet hid or disabled, as a browser keeps an opener's page.</summary>
		private void TakeSnapshot()
		{
			Dictionary<string, bool[]> snap = new Dictionary<string, bool[]>();
			foreach (WebControl c in BindingPath.All<WebControl>(this))
			{
				if (c.ID == null) continue;
				bool parentVisible = c.Parent == null || c.Parent.Visible;
				if ((!c.Visible && parentVisible) || !c.Enabled) snap[c.ClientID] = new[] { c.Visible || !parentVisible, c.Enabled };
			}
			ServedApplet.ViewSnapshots[SnapshotKey] = snap;
		}

		private void RestoreSnapshot()
		{
			Dictionary<string, bool[]> snap;
			if (!ServedApplet.ViewSnapshots.TryGetValue(SnapshotKey, out snap)) return;
			foreach (WebControl c in BindingPath.All<WebControl>(this))
			{
				bool[] state;
				if (c.ID != null && snap.TryGetValue(c.ClientID, out state))
				{
					c.Visible = state[0];
					c.Enabled = state[1];
				}
			}
		}

		protected override void Render(HtmlTextWriter writer)
		{
			if (m_Redirected) return;
			if (ServedApplet != null) TakeSnapshot();
			if (m_Messages != null) Form.Controls.AddAt(0, new LiteralControl(m_Messages));
			base.Render(writer);
		}
	}

	public class InfoViewerPage : Page
	{
	}
}
