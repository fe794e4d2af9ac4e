using System;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Search;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Use
{
	/// <summary>
	/// Adds a code violation to an inspection (a search of the violation types, then the violated date,
	/// status, location and comments) or changes one; closes with true when it saved.
	/// </summary>
	public class UseInspCodeViolationApplet : SearchApplet
	{
		private const string m_VIOL = "InspectionCodeViolation";
		private const string m_Update = "Update";

		public UseInspCodeViolationApplet()
		{
			DefaultTitle = "Code Violation";
		}

		protected override Result SetDefaultValues()
		{
			Result result = base.SetDefaultValues();
			CompList.Add("Welririx.CDR.Use.InspectionCodeViolation", m_VIOL);
			return result;
		}

		/// <summary>
		/// Opened with the action (adding) or the violation's key (changing), the inspection key, and "Add" or "Update".
		/// </summary>
		public Result InitView(object actionOrKey, int inspectionKey, string mode)
		{
			SaveStateValue("Mode", mode);
			IInspectionCodeViolation violation = (IInspectionCodeViolation)CompList.GetByID(m_VIOL);
			if (mode == m_Update)
			{
				violation.InspectionCodeViolationKey = Converter.CastToInt(actionOrKey);
				Result result = violation.LoadByKey();
				if (!result.IsSuccess || result.IsNoDataFound)
				{
					return new Result(4192005, ResultSeverity.Error, "Code violation " + actionOrKey + " was not found");
				}
				return OpenWindow(PagePath + "/UseInspCodeViolation.aspx", 700, 500);
			}
			violation.Inspection.InspectionKey = inspectionKey;
			violation.ViolatedDateTime = ServerApplication.GetDateToday();
			return InitView(true, true, PagePath + "/UseInspectionRecordCodeViolations.aspx");
		}

		/// <summary>
		/// With "effective only" ticked, only the violation types in force today are listed.
		/// </summary>
		protected override Result PerformSearch(DBOperativeCollection wheres, bool substitute)
		{
			string effectiveOnly = GetDecoratedName("ckEffectiveOnly");
			if (effectiveOnly != null && Converter.CastToBool(GetControlValue(effectiveOnly)))
			{
				wheres = wheres ?? new DBOperativeCollection();
				DBOperativeCollection effective = new DBOperativeCollection();
				effective.Add(new IDOperativeByCommonID("CDR.Use", "CodeViolationType.EffectiveDate", ComparisonOperator.Equal, "null"));
				effective.Add(new IDOperativeByCommonID("CDR.Use", "CodeViolationType.EffectiveDate", ComparisonOperator.LessEqual, ServerApplication.GetDateToday()));
				wheres.Add(new IDOpNestCollection(effective, Concatinator.Or, Concatinator.And));
				DBOperativeCollection expire = new DBOperativeCollection();
				expire.Add(new IDOperativeByCommonID("CDR.Use", "CodeViolationType.ExpireDate", ComparisonOperator.Equal, "null"));
				expire.Add(new IDOperativeByCommonID("CDR.Use", "CodeViolationType.ExpireDate", ComparisonOperator.GreaterThan, ServerApplication.GetDateToday()));
				wheres.Add(new IDOpNestCollection(expire, Concatinator.Or, Concatinator.And));
			}
			return base.PerformSearch(wheres, substitute);
		}

		/// <summary>
		/// Saves the violation: a new one takes the ticked violation type; the status must be a known one.
		/// </summary>
		public Result OnCodeViolationSave()
		{
			IInspectionCodeViolation violation = (IInspectionCodeViolation)CompList.GetByID(m_VIOL);
			bool adding = (string)GetStateValue("Mode") != m_Update;
			if (adding)
			{
				GridState types = SearchGrid;
				if (types == null || types.SelectedRows.Count != 1)
				{
					return SetValidationMessage(types == null ? null : types.ID, LoadLocalString("SingleGridEntryOnly"));
				}
				violation.CodeViolationType.CodeViolationTypeKey = Converter.CastToInt(types.SelectedKey);
			}
			if (!ValidatePageControls())
			{
				return Result.Success;
			}
			string status = violation.ViolationStatus.Code.Trim();
			if (status.Length > 0)
			{
				ICodeViolationStatus known = ServerApplication.NewComponent<ICodeViolationStatus>(CurrentUser);
				known.Code = status;
				Result found = known.LoadByKey();
				if (!found.IsSuccess || found.IsNoDataFound)
				{
					return SetValidationMessage(GetDecoratedName(adding ? "ebViolatedStatus" : "ebCodeViolStatus"), LoadLocalString("UnknownViolationStatus"));
				}
			}
			Result result = adding ? violation.Insert() : violation.Update();
			if (result.IsSuccess)
			{
				result += CloseView(true);
			}
			return result;
		}

		public Result OnCodeViolationCancel()
		{
			return CloseView(false);
		}
	}
}
