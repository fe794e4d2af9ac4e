// Stand-in for the maker's framework, written from its callers in the Use inspections module.
// Controls: each derives from the matching System.Web.UI.WebControls class, so ASP.NET renders and
// posts it. A control with a Bind path ("Inspection.InspectionResult.Code") is bound both ways to the
// applet's component of that ID; a control with a Method posts that applet method as its command.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using WebControls = System.Web.UI.WebControls;

namespace Welririx.UI.Web.Controls
{
	public enum DataType
	{
		String,
		Int32,
		Decimal,
		DateTime,
		Date,
		Boolean
	}

	/// <summary>A control whose value the applet reads and writes, optionally bound to a component.</summary>
	public interface IValueControl
	{
		string ID { get; }
		string ClientID { get; }
		string Bind { get; }
		object Value { get; set; }
	}

	/// <summary>Writes the validation message that the applet set for a control, after the control.</summary>
	internal static class ControlMessages
	{
		public static void RenderAfter(Control control, HtmlTextWriter writer)
		{
			Page page = control.Page as Page;
			string msg = page == null ? null : page.ValidationMessageFor(control);
			if (!string.IsNullOrEmpty(msg))
				writer.Write("<span class=\"validation\" id=\"" + control.ClientID + "_msg\">" + System.Web.HttpUtility.HtmlEncode(msg) + "</span>");
		}
	}

	public class EditBox : TextBox, IValueControl
	{
		public string Bind { get; set; }
		/// <summary>An applet method that a "..." button beside the box calls, with this box as source.</summary>
		public string PopupMethod { get; set; }
		public bool Required { get; set; }
		public DataType DataType { get; set; }
		public string Caption { get; set; }

		public virtual object Value
		{
			get { return Text; }
			set { Text = global::Welririx.Core.Converter.CastToString(value); }
		}

		protected override void Render(HtmlTextWriter writer)
		{
			if (!string.IsNullOrEmpty(Caption)) writer.Write("<label for=\"" + ClientID + "\">" + System.Web.HttpUtility.HtmlEncode(Caption) + "</label> ");
			base.Render(writer);
			if (!string.IsNullOrEmpty(PopupMethod))
				writer.Write("<button type=\"submit\" name=\"__cmd\" value=\"" + PopupMethod + "|" + ClientID + "\">...</button>");
			ControlMessages.RenderAfter(this, writer);
		}
	}

	public class HTMLComments : EditBox
	{
		public HTMLComments()
		{
			TextMode = TextBoxMode.MultiLine;
		}

		/// <summary>Writes the text area itself: the text goes in as it is, with no indentation around it.</summary>
		protected override void Render(HtmlTextWriter writer)
		{
			if (!string.IsNullOrEmpty(Caption)) writer.Write("<label for=\"" + ClientID + "\">" + System.Web.HttpUtility.HtmlEncode(Caption) + "</label> ");
			writer.Write("<textarea rows=\"3\" cols=\"60\" name=\"" + UniqueID + "\" id=\"" + ClientID + "\"" + (Enabled ? "" : " disabled=\"disabled\"") + ">");
			writer.Write(System.Web.HttpUtility.HtmlEncode(Text));
			writer.Write("</textarea>");
			ControlMessages.RenderAfter(this, writer);
		}
	}

	public class CheckBox : WebControls.CheckBox, IValueControl
	{
		public string Bind { get; set; }
		/// <summary>The box whose value this tick applies (the schedule dialog's "apply this field").</summary>
		public string For { get; set; }

		public object Value
		{
			get { return Checked; }
			set { Checked = global::Welririx.Core.Converter.CastToBool(value); }
		}
	}

	public class Label : WebControls.Label, IValueControl
	{
		public string Bind { get; set; }

		public bool IsVisible
		{
			get { return Visible; }
			set { Visible = value; }
		}

		public object Value
		{
			get { return Text; }
			set { Text = global::Welririx.Core.Converter.CastToString(value); }
		}
	}

	public class Header : Label
	{
	}

	/// <summary>A button that posts its Method to the applet.</summary>
	public class Button : WebControls.Button
	{
		public string Method { get; set; }
		/// <summary>A value posted with the command, handed to the method.</summary>
		public string Argument { get; set; }

		protected override void AddAttributesToRender(HtmlTextWriter writer)
		{
			if (!string.IsNullOrEmpty(Method))
			{
				writer.AddAttribute("name", "__cmd");
				writer.AddAttribute("value", Method + "|" + ClientID + (Argument == null ? "" : "|" + Argument));
				writer.AddAttribute("type", "submit");
				writer.AddAttribute("id", ClientID);
				if (!Enabled) writer.AddAttribute("disabled", "disabled");
				if (!string.IsNullOrEmpty(Text)) writer.AddAttribute("title", Text);
				foreach (string key in Attributes.Keys) writer.AddAttribute(key, Attributes[key]);
				return;
			}
			base.AddAttributesToRender(writer);
		}

		protected override void Render(HtmlTextWriter writer)
		{
			if (!string.IsNullOrEmpty(Method))
			{
				AddAttributesToRender(writer);
				writer.RenderBeginTag(HtmlTextWriterTag.Button);
				writer.Write(System.Web.HttpUtility.HtmlEncode(Text));
				writer.RenderEndTag();
				return;
			}
			base.Render(writer);
		}
	}

	public class TextButton : Button
	{
	}

	public class MenuCommand
	{
		public string Text { get; private set; }
		public string Method { get; private set; }

		public MenuCommand(string text, string method)
		{
			Text = text;
			Method = method;
		}
	}

	public class MenuCommandCollection : List<MenuCommand>
	{
	}

	public class NavigationBar : Panel
	{
	}

	public class GroupBox : Panel
	{
		public string Text
		{
			get { return GroupingText; }
			set { GroupingText = value; }
		}
	}

	public class GroupArea : Panel
	{
	}

	public class SearchGridLayout : Panel
	{
	}

	public class TextTemplate : Literal
	{
	}

	/// <summary>Holds a user control that the applet loads or swaps in.</summary>
	public class UserControlContainer : Panel
	{
		public Control LoadView(string path)
		{
			Controls.Clear();
			Control view = Page.LoadControl(path);
			view.ID = ID + "_view";
			Controls.Add(view);
			return view;
		}
	}

	/// <summary>A search criterion with a lower and an upper bound.</summary>
	public class SearchRange : WebControl, IPostBackDataHandler, IValueControl
	{
		public string Bind { get; set; }
		public string Caption { get; set; }
		public string From { get; set; }
		public string To { get; set; }

		public object Value
		{
			get { return new string[] { From ?? "", To ?? "" }; }
			set
			{
				string[] pair = value as string[];
				From = pair == null ? "" : pair[0];
				To = pair == null ? "" : pair[1];
			}
		}

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			if (Page != null) Page.RegisterRequiresPostBack(this);
		}

		public bool LoadPostData(string postDataKey, System.Collections.Specialized.NameValueCollection postCollection)
		{
			From = postCollection[UniqueID + "$from"] ?? "";
			To = postCollection[UniqueID + "$to"] ?? "";
			return false;
		}

		public void RaisePostDataChangedEvent()
		{
		}

		protected override void Render(HtmlTextWriter writer)
		{
			if (!string.IsNullOrEmpty(Caption)) writer.Write(System.Web.HttpUtility.HtmlEncode(Caption) + " ");
			writer.Write("<input type=\"text\" name=\"" + UniqueID + "$from\" id=\"" + ClientID + "_from\" value=\"" + System.Web.HttpUtility.HtmlAttributeEncode(From) + "\"/> to ");
			writer.Write("<input type=\"text\" name=\"" + UniqueID + "$to\" id=\"" + ClientID + "_to\" value=\"" + System.Web.HttpUtility.HtmlAttributeEncode(To) + "\"/>");
		}
	}

	/// <summary>
	/// Plain stand-in for the map drawer (and a GIS selection): the keys typed in it stand for the
	/// components drawn on the map; its button hands them, loaded by Moniker, to the applet's Method.
	/// </summary>
	public class MapDrawer : Panel, IPostBackDataHandler
	{
		public string Method { get; set; }
		public string Moniker { get; set; }
		public string Text { get; set; }
		public string Keys { get; set; }

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			if (Page != null) Page.RegisterRequiresPostBack(this);
		}

		public bool LoadPostData(string postDataKey, System.Collections.Specialized.NameValueCollection postCollection)
		{
			Keys = postCollection[UniqueID + "$keys"] ?? "";
			return false;
		}

		public void RaisePostDataChangedEvent()
		{
		}

		protected override void RenderContents(HtmlTextWriter writer)
		{
			writer.Write(System.Web.HttpUtility.HtmlEncode(Text ?? "Map") + " <input type=\"text\" name=\"" + UniqueID + "$keys\" id=\"" + ClientID + "_keys\" value=\"\"/>");
			writer.Write(" <button type=\"submit\" name=\"__cmd\" value=\"__MapDrawer|" + ClientID + "\">" + System.Web.HttpUtility.HtmlEncode(Method) + "</button>");
		}
	}

	/// <summary>Plain stand-in for the asset control; it is shown only where the asset licence is held.</summary>
	public class AssetControl : Panel
	{
	}

	/// <summary>Plain stand-in for the attachments control.</summary>
	public class AttachmentsCtl : Panel
	{
		public int ViewAccessId { get; set; }
		public int DeleteAccessId { get; set; }
		public int AddAccessId { get; set; }
	}

	/// <summary>Drops the white space between child tags, so a container holds only its controls.</summary>
	public class NoWhitespaceBuilder : ControlBuilder
	{
		public override bool AllowWhitespaceLiterals()
		{
			return false;
		}
	}

	[ControlBuilder(typeof(NoWhitespaceBuilder))]
	public class TabPane : Panel
	{
	}

	/// <summary>A tab whose content an applet method (Moniker, Method) loads.</summary>
	public class TabPage : Panel
	{
		public string Text
		{
			get { return GroupingText; }
			set { GroupingText = value; }
		}

		public string Moniker { get; set; }
		public string Method { get; set; }
		public string AppletId { get; set; }

		/// <summary>Loads the tab's content; the page loads it again on each request of the view.</summary>
		public global::Welririx.Core.Result LoadContent(string path)
		{
			Page page = Page as Page;
			if (page == null || page.ServedApplet == null) return global::Welririx.Core.Result.NoDataFound;
			page.ServedApplet.DynamicViews[ID] = path;
			page.LoadDynamicView(ID, path);
			return global::Welririx.Core.Result.Success;
		}
	}
}
