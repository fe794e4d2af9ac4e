// Stand-in for the host's part of the maker's framework, written from the module's callers.
// The to-do page: ToDo.aspx?applet=Moniker hosts an IToDoList applet as a to-do host does: it lets the
// applet set up the grid, tells it the grid's ID, lists the inspector's items, shows its actions and
// offers Refresh, which has the applet fill the grid again.
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Welririx.Core;
using AppletBase = Welririx.UI.Web.Applet;

namespace Welririx.UI.Web.Controls
{
	public class ToDoPage : Page, System.Web.SessionState.IRequiresSessionState
	{
		/// <summary>The grid the host gives a to-do applet: its own view's, or the host's.</summary>
		public const string GridId = "gUseInspections";
		private bool m_Started;

		protected override void OnInit(EventArgs e)
		{
			string moniker = Request.QueryString["applet"];
			if (!string.IsNullOrEmpty(moniker))
			{
				AppletBase applet = AppletHost.Create(moniker, null);
				if (applet is IToDoList)
				{
					applet.DoSetDefaultValues();
					applet.SetViewPage("~/ToDo.aspx");
					m_Started = true;
					Response.Redirect(AppletHost.Absolute(AppletHost.UrlOf(applet)), false);
					Context.ApplicationInstance.CompleteRequest();
				}
			}
			HtmlForm form = new HtmlForm { ID = "form1" };
			Controls.Add(new LiteralControl("<!DOCTYPE html>\n<html><head><meta charset=\"utf-8\"/><title>To-do list</title><link rel=\"stylesheet\" href=\"" + AppletHost.Absolute("~/site.css") + "\"/></head><body><p class=\"nav\"><a href=\"" + AppletHost.Absolute("~/index.html") + "\">Index</a></p><h1>To-do list</h1>"));
			Controls.Add(form);
			Controls.Add(new LiteralControl("</body></html>"));
			form.Controls.Add(new EditBox { ID = "ebInspector", Caption = "Inspector", PopupMethod = "InspectorPopupSearch" });
			form.Controls.Add(new Button { ID = "btnReload", Text = "List", Method = "ReloadInspection" });
			form.Controls.Add(new Button { ID = "btnRefresh", Text = "Refresh", Method = RefreshCommand });
			form.Controls.Add(new Grid { ID = GridId });
			base.OnInit(e);
		}

		protected override void Render(HtmlTextWriter writer)
		{
			if (m_Started) return;
			base.Render(writer);
		}

		/// <summary>What a to-do host does when the list first shows: the applet sets up the grid and learns its ID.</summary>
		public static void Prepare(IToDoList applet, Grid grid)
		{
			AppletBase a = (AppletBase)applet;
			applet.InitializeToDoListGrid(grid, a.CurrentUser, new StringDictionary());
			applet.SetToDoListGridId(grid.ClientID);
			// The inspector box names whose list is shown: the current user's at first.
			a.SetControlValueContaining("ebInspector", a.CurrentUser.Employee.EmployeeID);
		}

		/// <summary>The host's Refresh command: the applet fills the grid's state again.</summary>
		public const string RefreshCommand = "__ToDoRefresh";

		public static Result Refresh(IToDoList applet, Grid grid)
		{
			return applet.UpdateToDoListGrid(grid.ClientID, grid.State, ((AppletBase)applet).CurrentUser, new StringDictionary());
		}

		/// <summary>The applet's actions, as buttons after the grid that post the grid's ID.</summary>
		public static void AddActions(IToDoList applet, Grid grid)
		{
			MenuCommandCollection commands = new MenuCommandCollection();
			applet.PopulateToDoListActionCommands(commands);
			int at = grid.Parent.Controls.IndexOf(grid) + 1;
			foreach (MenuCommand command in commands)
				grid.Parent.Controls.AddAt(at++, new Button { ID = "btn" + command.Method, Text = command.Text, Method = command.Method, Argument = grid.ClientID });
		}
	}
}
