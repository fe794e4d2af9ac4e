/*
 * Shows one use application, loaded by its key, in a 700 by 500 window. InitView relies on the
 * empty component that SetDefaultValues registers under "UseApplication", setting its key and
 * loading it in place.
 */
using System;
using Welririx.Core;
using Welririx.UI.Web;

namespace Welririx.CDR.Use
{
	/// <summary>
	/// A plain view of one use application.
	/// </summary>
	public class UseApplicationViewerApplet : ChildVisualApplet
	{
		private const string m_APPL = "UseApplication";

		public UseApplicationViewerApplet()
		{
			DefaultTitle = "Use Application";
		}

		protected override Result SetDefaultValues()
		{
			Result result = base.SetDefaultValues();
			CompList.Add("Welririx.CDR.Use.UseApplication", m_APPL);
			return result;
		}

		public override Result InitView(object key)
		{
			IUseApplication application = (IUseApplication)CompList.GetByID(m_APPL);
			application.UseApplicationKey = Converter.CastToInt(key);
			Result result = application.LoadByKey();
			// A failed load and a load that finds no row both return error 4192002, and no window
			// opens.
			if (!result.IsSuccess || result.IsNoDataFound)
			{
				return new Result(4192002, ResultSeverity.Error, "Use application " + key + " was not found");
			}
			return OpenWindow(PagePath + "/UseApplicationViewer.aspx", 700, 500);
		}

		public Result OnClose()
		{
			return CloseView();
		}
	}
}
