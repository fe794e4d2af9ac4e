using System;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Use
{
	/// <summary>
	/// Tells the outcome of work on a use application ("Successfully created Inspection #" and its
	/// number) with a link that opens the named viewer applet on the given key.
	/// </summary>
	public class UseApplicationStatusApplet : ChildVisualApplet
	{
		private const string m_LinkMoniker = "LinkMoniker";
		private const string m_LinkKey = "LinkKey";

		public UseApplicationStatusApplet()
		{
			DefaultTitle = "Use Application Status";
		}

		public Result InitView(bool modal, bool showApplication, int applicationKey, string message, string linkText, string note, string linkMoniker, object linkKey)
		{
			SaveStateValue("Message", message + linkText);
			SaveStateValue("Note", note);
			SaveStateValue(m_LinkMoniker, linkMoniker);
			SaveStateValue(m_LinkKey, linkKey);
			return OpenWindow(PagePath + "/UseApplicationStatus.aspx", 500, 300);
		}

		protected override Result InitialLoad()
		{
			Label message = FindControl<Label>("lblMessage");
			if (message != null)
			{
				message.Text = (string)GetStateValue("Message");
			}
			Label note = FindControl<Label>("lblNote");
			if (note != null)
			{
				note.Text = (string)GetStateValue("Note");
			}
			return base.InitialLoad();
		}

		/// <summary>
		/// The link: opens the viewer applet on the key.
		/// </summary>
		public Result OnOpenLink()
		{
			string moniker = (string)GetStateValue(m_LinkMoniker);
			if (string.IsNullOrEmpty(moniker))
			{
				return Result.NoDataFound;
			}
			return CallChildApplet(moniker, null, GetStateValue(m_LinkKey));
		}

		public Result OnClose()
		{
			return CloseView();
		}
	}
}
