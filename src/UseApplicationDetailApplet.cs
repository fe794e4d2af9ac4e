using System;
using System.Collections;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;

namespace Welririx.CDR.Use
{
	/// <summary>
	/// A plain form for the details of a use application: pick a detail, change its value, save.
	/// </summary>
	public class UseApplicationDetailApplet : ChildVisualApplet
	{
		private const string m_APPL = "UseApplication";
		private const string m_DETAIL = "ApplicationDetail";

		public UseApplicationDetailApplet()
		{
			DefaultTitle = "Application Details";
		}

		public Result InitView(IUseApplication application)
		{
			CompList.Add(application, m_APPL);
			CompList.Add("Welririx.CDR.Use.ApplicationDetail", m_DETAIL);
			return OpenWindow(PagePath + "/UseApplicationDetail.aspx", 600, 400);
		}

		/// <summary>
		/// Puts the detail of the grid row whose edit link was used into the form.
		/// </summary>
		public Result OnEditValue(object key)
		{
			IUseApplication application = (IUseApplication)CompList.GetByID(m_APPL);
			foreach (IApplicationDetail detail in application.ApplicationDetails)
			{
				if (detail.ApplicationDetailKey == Converter.CastToInt(key))
				{
					return CompList.Add(detail, m_DETAIL);
				}
			}
			return Result.NoDataFound;
		}

		public Result OnSaveDetail()
		{
			IApplicationDetail detail = (IApplicationDetail)CompList.GetByID(m_DETAIL);
			if (detail.ApplicationDetailKey <= 1)
			{
				return OpenMessageBox(LoadLocalString("GridEntryMustBeSelected"));
			}
			return detail.Update();
		}

		public Result OnSaveAndClose()
		{
			Result result = OnSaveDetail();
			if (result.IsSuccess && ((IApplicationDetail)CompList.GetByID(m_DETAIL)).ApplicationDetailKey > 1)
			{
				result += CloseView(true);
			}
			return result;
		}
	}
}
