// Stand-in for the maker's framework, written from its callers in the Use inspections module.
// The applet's context: control values keyed by decorated client ID, the session, the instance ID,
// the control that raised the event and the page being served.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.SessionState;
using Welririx.Core;

namespace Welririx.UI.Web
{
	/// <summary>The session's values; a plain table where no web session is there (tests).</summary>
	public class SessionValues
	{
		private readonly HttpSessionState m_Session;
		private readonly Hashtable m_Table;

		public SessionValues(HttpSessionState session)
		{
			m_Session = session;
		}

		public SessionValues(Hashtable table)
		{
			m_Table = table;
		}

		public object this[string key]
		{
			get { return m_Session != null ? m_Session[key] : m_Table[key]; }
			set
			{
				if (m_Session != null) m_Session[key] = value;
				else m_Table[key] = value;
			}
		}

		public void Remove(string key)
		{
			if (m_Session != null) m_Session.Remove(key);
			else m_Table.Remove(key);
		}

		/// <summary>The session of the current request, or one table shared by everything outside a request.</summary>
		public static SessionValues Current
		{
			get
			{
				HttpContext ctx = HttpContext.Current;
				if (ctx != null && ctx.Session != null) return new SessionValues(ctx.Session);
				return new SessionValues(m_Offline);
			}
		}

		private static readonly Hashtable m_Offline = new Hashtable();
	}

	public class Context
	{
		public Context()
		{
			ControlValues = new Hashtable();
		}

		public string InstanceId { get; set; }
		public SessionValues Session { get; set; }
		public Hashtable ControlValues { get; set; }
		/// <summary>Decorated ID of the control that raised the current event (a popup button's box).</summary>
		public string SourceID { get; set; }
		public System.Web.UI.Page Page { get; set; }
	}

	public class VisualContext : Context
	{
		public VisualContext()
		{
		}

		public VisualContext(string instanceId, System.Web.UI.Page page, Hashtable controlValues, string appletId, string moniker, string sourceId, SessionValues session)
		{
			InstanceId = instanceId;
			Page = page;
			ControlValues = controlValues ?? new Hashtable();
			AppletID = appletId;
			Moniker = moniker;
			SourceID = sourceId;
			Session = session ?? SessionValues.Current;
		}

		public string AppletID { get; set; }
		public string Moniker { get; set; }
	}

	/// <summary>Another applet this one is joined to: its parent with the callback, or a child.</summary>
	public class VisualDelegate
	{
		public string AppletID { get; set; }
		public string Moniker { get; set; }
		public Events.EventDelegate Callback { get; set; }
		public Applet Applet { get; set; }
	}

	public enum PageValidationMode
	{
		Automatic,
		Manual,
		NoEditingControls
	}

	public class BusObjPageItem
	{
		public string Page { get; private set; }
		public string Moniker { get; private set; }
		public string CompListID { get; private set; }

		public BusObjPageItem(string page, string moniker, string compListId)
		{
			Page = page;
			Moniker = moniker;
			CompListID = compListId;
		}
	}

	public class BusObjPageCollection : List<BusObjPageItem>
	{
	}

	/// <summary>An applet that a to-do host shows as a list with actions.</summary>
	public interface IToDoList
	{
		Result InitializeToDoListGrid(Controls.Grid grid, global::Welririx.Core.AccessControl.IAccessUser user, System.Collections.Specialized.StringDictionary parameters);
		Result SetToDoListGridId(string gridId);
		Result UpdateToDoListGrid(string gridId, Controls.GridState gstate, global::Welririx.Core.AccessControl.IAccessUser user, System.Collections.Specialized.StringDictionary parameters);
		Result PopulateToDoListActionCommands(Controls.MenuCommandCollection commands);
	}
}

namespace Welririx.UI.Web.Events
{
	/// <summary>An applet method called back by name when a child applet or a modal view closes.</summary>
	public delegate Welririx.Core.Result EventDelegate(params object[] args);
}
