/*
 * Opens the status page at 500 by 350. OK checks the page and the typed status before closing with
 * the values, while Cancel closes with none.
 */
using System;
using Welririx.Core;
using Welririx.UI.Web;

namespace Welririx.CDR.Use
{
	/// <summary>
	/// Asks for a code violation status, a status date and a comment, and closes with those three values.
	/// </summary>
	public class UseUpdateCodeViolationStatusApplet : ChildVisualApplet
	{
		public UseUpdateCodeViolationStatusApplet()
		{
			DefaultTitle = "Update Code Violation Status";
		}

		public override Result InitView()
		{
			return OpenWindow(PagePath + "/UpdateUseCodeViolationStatus.aspx", 500, 350);
		}

		public Result OnUpdateStatusOkay()
		{
			// Invalid controls return Success without closing, so the dialog stays open.
			if (!ValidatePageControls())
			{
				return Result.Success;
			}
			string status = Converter.CastToString(GetControlValue("ebStatus")).Trim();
			// A blank status skips the lookup and goes back as an empty string. Any other trimmed
			// code must load as a known status; otherwise ebStatus gets the UnknownViolationStatus
			// message and nothing closes.
			if (status.Length > 0)
			{
				ICodeViolationStatus known = ServerApplication.NewComponent<ICodeViolationStatus>(CurrentUser);
				known.Code = status;
				Result found = known.LoadByKey();
				if (!found.IsSuccess || found.IsNoDataFound)
				{
					return SetValidationMessage(GetDecoratedName("ebStatus"), LoadLocalString("UnknownViolationStatus"));
				}
			}
			DateTime statusDate = Converter.CastToDateTime(GetControlValue("ebViolatedStatusDateTime"));
			return CloseView(status, statusDate, Converter.CastToString(GetControlValue("ebCVComments")));
		}

		public Result OnUpdateStatusCancel()
		{
			return CloseView();
		}
	}
}
