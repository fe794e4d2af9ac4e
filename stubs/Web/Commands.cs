// Stand-in for the maker's framework, written from its callers in the Use inspections module.
// Commands an applet gives its page; they are applied when the page renders: messages are shown as
// text, buttons disabled, attributes set, tabs shown or hidden, views swapped.
using System;
using Welririx.Core;

namespace Welririx.UI.Web.Controls
{
	public enum PresentationError
	{
		IDS_ERR_NO_GRID_IN_COLLECTION = 32010
	}

	public abstract class Command
	{
		/// <summary>A lasting command stays in force on its view until the view changes.</summary>
		public virtual bool Lasting
		{
			get { return false; }
		}
	}

	public class CmdShowMessageBox : Command
	{
		public enum MessageBoxType
		{
			Information,
			Warning,
			Exclamation,
			Critical
		}

		public string Message { get; private set; }
		public MessageBoxType Type { get; private set; }

		public CmdShowMessageBox(string message, MessageBoxType type)
		{
			Message = message;
			Type = type;
		}
	}

	public class CmdSetValidationMsg : Command
	{
		public string ControlID { get; private set; }
		public string Message { get; private set; }

		public CmdSetValidationMsg(string controlId, string message)
		{
			ControlID = controlId;
			Message = message;
		}
	}

	public class CmdSetInternalButtonDisabled : Command
	{
		public string ContainerID { get; private set; }
		public string ButtonID { get; private set; }
		public bool Disabled { get; private set; }

		public CmdSetInternalButtonDisabled(string containerId, string buttonId, bool disabled)
		{
			ContainerID = containerId;
			ButtonID = buttonId;
			Disabled = disabled;
		}

		public CmdSetInternalButtonDisabled(string buttonId, bool disabled)
			: this(null, buttonId, disabled)
		{
		}

		public override bool Lasting
		{
			get { return true; }
		}
	}

	public class CmdSetControlAttribute : Command
	{
		public string ControlID { get; private set; }
		public string Attribute { get; private set; }
		public object Value { get; private set; }

		public CmdSetControlAttribute(string controlId, string attribute, object value)
		{
			ControlID = controlId;
			Attribute = attribute;
			Value = value;
		}

		public override bool Lasting
		{
			get { return true; }
		}
	}

	public class CmdInvokeMethod : Command
	{
		public string ControlID { get; private set; }
		public string Method { get; private set; }

		public CmdInvokeMethod(string controlId, string method)
		{
			ControlID = controlId;
			Method = method;
		}
	}

	public class CmdShowTab : Command
	{
		public string TabPaneID { get; private set; }
		public string TabPageID { get; private set; }
		public bool Show { get; private set; }

		public CmdShowTab(string tabPaneId, string tabPageId, bool show)
		{
			TabPaneID = tabPaneId;
			TabPageID = tabPageId;
			Show = show;
		}

		public override bool Lasting
		{
			get { return true; }
		}
	}

	public class CmdSwapView : Command
	{
		public string ContainerID { get; private set; }
		public string ViewPath { get; private set; }

		public CmdSwapView(string containerId, string viewPath)
		{
			ContainerID = containerId;
			ViewPath = viewPath;
		}
	}

	/// <summary>Asks the page to show a grid's rows again.</summary>
	public class CmdModifyGrid : Command
	{
		public string GridID { get; private set; }

		public CmdModifyGrid(string gridId)
		{
			GridID = gridId;
		}
	}
}
