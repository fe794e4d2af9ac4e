using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Welririx.CDR.Use 
{
	/// <summary>
	/// User control that wraps the asset control inside a group box for asset inspections.
	/// </summary>
	public class UseAssetInspBrowser : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.AssetControl AssetControl1;
		protected Welririx.UI.Web.Controls.GroupBox hgbAsset;

	
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		protected override void OnInit(EventArgs e)
		{
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			InitializeComponent();
			// InitializeComponent runs first so the Load handler is attached before base
			// initialization.
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		
	
	}
}
