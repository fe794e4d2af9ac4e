// Stand-in for the maker's framework, written from its callers in the Use inspections module.
// The host's part: the session's applets by instance ID, the applet whose view is shown now, the
// messages waiting to be shown, and the URL of an applet's view.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using Welririx.Core;
using Welririx.Core.AccessControl;

namespace Welririx.UI.Web
{
	public static class AppletHost
	{
		private const string m_Applets = "__applets";
		private const string m_Active = "__active";
		private const string m_Messages = "__messages";

		/// <summary>Home page, relative to the web root.</summary>
		public const string HomeUrl = "~/index.html";

		private static Dictionary<string, Applet> Applets
		{
			get
			{
				SessionValues s = SessionValues.Current;
				Dictionary<string, Applet> d = s[m_Applets] as Dictionary<string, Applet>;
				if (d == null)
				{
					d = new Dictionary<string, Applet>();
					s[m_Applets] = d;
				}
				return d;
			}
		}

		public static Applet Create(string moniker, IAccessUser user)
		{
			Type t = ServerApplication.FindType(moniker);
			if (t == null || !typeof(Applet).IsAssignableFrom(t)) return null;
			Applet applet = (Applet)Activator.CreateInstance(t);
			applet.CurrentUser = user ?? AccessUser.FromSettings();
			applet.CompList.Owner = applet.CurrentUser;
			applet.VContext.Session = SessionValues.Current;
			Applets[applet.VContext.InstanceId] = applet;
			return applet;
		}

		public static Applet Get(string instanceId)
		{
			Applet a;
			return instanceId != null && Applets.TryGetValue(instanceId, out a) ? a : null;
		}

		public static void Remove(Applet applet)
		{
			Applets.Remove(applet.VContext.InstanceId);
		}

		public static Applet Active
		{
			get { return Get(SessionValues.Current[m_Active] as string); }
		}

		/// <summary>Shows the applet's view next; a contained applet is shown in the view that contains it.</summary>
		public static void Activate(Applet applet)
		{
			while (applet is ContainedVisualApplet && applet.ParentDelegate != null && applet.ParentDelegate.Applet != null) applet = applet.ParentDelegate.Applet;
			SessionValues.Current[m_Active] = applet == null ? null : applet.VContext.InstanceId;
		}

		public static void AddMessage(string message)
		{
			SessionValues s = SessionValues.Current;
			List<string> list = s[m_Messages] as List<string>;
			if (list == null)
			{
				list = new List<string>();
				s[m_Messages] = list;
			}
			list.Add(message);
		}

		public static List<string> TakeMessages()
		{
			SessionValues s = SessionValues.Current;
			List<string> list = s[m_Messages] as List<string> ?? new List<string>();
			s.Remove(m_Messages);
			return list;
		}

		/// <summary>The absolute URL of a "~/" path, its query string kept.</summary>
		public static string Absolute(string url)
		{
			int q = url.IndexOf('?');
			string path = q < 0 ? url : url.Substring(0, q);
			string abs = path.StartsWith("~") ? VirtualPathUtility.ToAbsolute(path) : path;
			return q < 0 ? abs : abs + url.Substring(q);
		}

		/// <summary>Where an applet's current view is served: a page by its own URL, a user control in the shell.</summary>
		public static string UrlOf(Applet applet)
		{
			// With no applet to show, messages still waiting are shown by the shell before the home page.
			if (applet == null || applet.CurrentView == null)
				return SessionValues.Current[m_Messages] is List<string> ? "~/Applet.aspx" : HomeUrl;
			string path = applet.CurrentView.Path;
			string page = path.EndsWith(".ascx", StringComparison.OrdinalIgnoreCase) ? "~/Applet.aspx" : path;
			return page + "?inst=" + applet.VContext.InstanceId;
		}
	}
}
