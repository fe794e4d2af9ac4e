using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Welririx.Core;
using Welririx.Core.Business;
using static Welririx.Core.ServerApplication;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Use
{
	/// <summary>
	/// Code-behind for the code violation grid screen; the applet class drives its behaviour, and
	/// this class only declares the grid field so the markup control binds to it.
	/// </summary>
	public abstract class UseInspCodeViolationGrid : System.Web.UI.UserControl
	{
        protected Grid gInspCodeViols;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}


		#region Page Init Method

		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent runs before base.OnInit so the Load handler is attached before
			// the base class starts the control lifecycle.
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion        
	}
}
