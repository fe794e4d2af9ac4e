/*
 * Shows one use inspection, loaded by its key, in a 700 by 500 window. InitView relies on the
 * empty component that SetDefaultValues registers under "Inspection", setting its key and loading
 * it in place.
 */
using System;
using Welririx.Core;
using Welririx.UI.Web;

namespace Welririx.CDR.Use
{
	/// <summary>
	/// A plain view of one use inspection.
	/// </summary>
	public class UseInspectionViewerApplet : ChildVisualApplet
	{
		private const string m_INSP = "Inspection";

		public UseInspectionViewerApplet()
		{
			DefaultTitle = "Use Inspection";
		}

		protected override Result SetDefaultValues()
		{
			Result result = base.SetDefaultValues();
			CompList.Add("Welririx.CDR.Use.Inspection", m_INSP);
			return result;
		}

		public override Result InitView(object key)
		{
			IInspection inspection = (IInspection)CompList.GetByID(m_INSP);
			inspection.InspectionKey = Converter.CastToInt(key);
			Result result = inspection.LoadByKey();
			// A failed load and a load that finds no row both return error 4192001 instead of
			// opening the window.
			if (!result.IsSuccess || result.IsNoDataFound)
			{
				return new Result(4192001, ResultSeverity.Error, "Inspection " + key + " was not found");
			}
			return OpenWindow(PagePath + "/UseInspectionViewer.aspx", 700, 500);
		}

		public Result OnClose()
		{
			return CloseView();
		}
	}
}
