/*
 * Code-behind for the inspection type popup control, which every InitView overload of
 * UseInspectionTypePopupApplet loads. Its fields receive the markup's grid, columns, address
 * container and filter controls by ID, and OnInit attaches the empty Page_Load handler before the
 * base Init runs.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.Core;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.Use
{
	/// <summary>
	///		Summary description for UseInspectionTypePopup.
	/// </summary>
	public abstract class UseInspectionTypePopup : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.GridColumn gridColumn1;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn2;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn3;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn4;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn5;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn10;
		protected Welririx.UI.Web.Controls.GridColumn gcApplKey;
		protected Welririx.UI.Web.Controls.Grid gdSearch;
		protected Welririx.UI.Web.Controls.UserControlContainer uccAddress;
		protected Welririx.UI.Web.Controls.EditBox ebInspType;
		/// <summary>
		/// UseInspectionTypePopupApplet looks this box up by its decorated name. When it is
		/// checked, searches keep only types whose effective date and expire date are unset or
		/// whose dates cover today.
		/// </summary>
		protected Welririx.UI.Web.Controls.CheckBox ckEffectiveOnly;
		protected Welririx.UI.Web.Controls.GridColumn gcDescription;
		protected Welririx.UI.Web.Controls.SearchGridLayout RG;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn6;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: Dit Call is vereist voor de ASP.NET Web Formulier Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Vereiste methode voor Designer-ondersteuning. Wijzig de inhoud van de methode niet met de code-editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void ebWorkType_TextChanged(object sender, System.EventArgs e)
		{

		}
	}
}
