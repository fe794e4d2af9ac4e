// Stand-in for the host's part of the maker's framework, written from the module's callers.
// The shell: Applet.aspx?applet=Moniker[&args=12,13] starts an applet, with the arguments for its
// InitView; Applet.aspx?inst=ID hosts that applet's user-control view in a plain HTML form.
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Welririx.Core;
using AppletBase = Welririx.UI.Web.Applet;

namespace Welririx.UI.Web.Controls
{
	public class ShellPage : Page, System.Web.SessionState.IRequiresSessionState
	{
		private bool m_Started;

		/// <summary>Arguments as the shell passes them: whole numbers and true or false are typed.</summary>
		public static object[] ParseArgs(string text)
		{
			if (text == null) return new object[0];
			return text.Split(',').Select(a =>
			{
				int n;
				bool b;
				if (int.TryParse(a, out n)) return (object)n;
				if (bool.TryParse(a, out b)) return b;
				return a;
			}).ToArray();
		}

		/// <summary>Starts the applet; several arguments go to an InitView taking an array when no other fits.</summary>
		public static Result Launch(string moniker, object[] args)
		{
			AppletBase applet = AppletHost.Create(moniker, null);
			if (applet == null) return new Result(3102, ResultSeverity.Error, "No applet " + moniker);
			System.Reflection.BindingFlags own = System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly;
			bool takesKeys = applet.GetType().GetMethod("InitView", own, null, new[] { typeof(object[]) }, null) != null
				&& applet.GetType().GetMethod("InitView", own, null, new[] { typeof(object) }, null) == null;
			Result r = applet.Start(takesKeys && args.Length > 0 ? new object[] { args } : args);
			if (r.HasFailed && r.Code == 3101 && args.Length > 1)
				r = applet.Invoke("InitView", new object[] { args });
			return r;
		}

		protected override void OnInit(EventArgs e)
		{
			string moniker = Request.QueryString["applet"];
			if (!string.IsNullOrEmpty(moniker))
			{
				AppletHost.Activate(null);
				Result r = Launch(moniker, ParseArgs(Request.QueryString["args"]));
				if (r.HasFailed) AppletHost.AddMessage(r.Description);
				AppletBase active = AppletHost.Active;
				if (active != null && active.CurrentView != null)
				{
					m_Started = true;
					Response.Redirect(AppletHost.Absolute(AppletHost.UrlOf(active)), false);
					Context.ApplicationInstance.CompleteRequest();
				}
			}
			ServedApplet = AppletHost.Get(Request.QueryString["inst"]);
			HtmlForm form = new HtmlForm { ID = "form1" };
			Controls.Add(new LiteralControl("<!DOCTYPE html>\n<html><head><meta charset=\"utf-8\"/><title>Use inspections</title><link rel=\"stylesheet\" href=\"" + AppletHost.Absolute("~/site.css") + "\"/></head><body><p class=\"nav\"><a href=\"" + AppletHost.Absolute("~/index.html") + "\">Index</a></p>"));
			Controls.Add(form);
			Controls.Add(new LiteralControl("</body></html>"));
			if (ServedApplet != null && ServedApplet.CurrentView != null && !m_Started)
			{
				Control view = LoadControl(ServedApplet.CurrentView.Path);
				view.ID = "view";
				form.Controls.Add(new LiteralControl("<h1>" + HttpUtility.HtmlEncode(ServedApplet.CurrentView.Title ?? ServedApplet.DefaultTitle ?? "") + "</h1>"));
				form.Controls.Add(view);
			}
			base.OnInit(e);
		}

		protected override void Render(HtmlTextWriter writer)
		{
			if (m_Started) return;
			base.Render(writer);
		}
	}
}
