// Stand-in for the maker's framework, written from its callers in the Use inspections module.
// CDR common parts: the template setup per product family (stand-in table TEMPLATESETUP), filter code
// validation over the product's filter groups, and the base of the inspection schedule dialogs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR
{
	public enum CDRProductFamily
	{
		Use = 1
	}

	public enum ApplicationSiteOption
	{
		Standard = 0,
		Parcel = 1
	}

	public enum CDRFilterCodeGroupType
	{
		InspectionResult = 1,
		INSP_RESULT = 1,
		InspectionTypeResultSearch = 1
	}

	public interface ITemplateSetup : IBusinessObject
	{
		CDRProductFamily CDRProductFamily { get; set; }
		CDRProductFamily PrimaryKey { get; set; }
		bool ShowAsset { get; set; }
		ApplicationSiteOption PropertyOption { get; set; }
	}

	[Table("TEMPLATESETUP")]
	public class TemplateSetup : BusinessObject, ITemplateSetup
	{
		[Column("PRODUCTFAMILY", Key = true)]
		public CDRProductFamily CDRProductFamily { get { return Get<CDRProductFamily>(); } set { Set(value); } }

		public CDRProductFamily PrimaryKey
		{
			get { return CDRProductFamily; }
			set { CDRProductFamily = value; }
		}

		[Column("SHOWASSET")]
		public bool ShowAsset { get { return Get<bool>(); } set { Set(value); } }

		[Column("PROPERTYOPTION")]
		public ApplicationSiteOption PropertyOption { get { return Get<ApplicationSiteOption>(); } set { Set(value); } }
	}

	public static class CDRUtils
	{
		/// <summary>
		/// A code is valid for an inspection type when it is a code of the group type's table and the type
		/// has no filter group of the group type, or one of its groups shows all codes, or the code is
		/// linked to one of its groups.
		/// </summary>
		public static bool ValidateFilterCode(CDRProductFamily family, CDRFilterCodeGroupType groupType, int inspectionTypeKey, string code, IAccessUser user)
		{
			string common = "CDR." + family;
			DataProvider provider = user == null ? DataProvider.Default : user.GetProvider();
			DataSetPager dsp;
			if ((code ?? "").Trim().Length > 0)
			{
				SqlBuilder codes = new SqlBuilder(provider);
				codes.InitializeQuery();
				codes.AddSelectColumnNamed(common, "InspectionResult.Code");
				DBOperativeCollection codeOps = new DBOperativeCollection();
				codeOps.Add(new IDOperativeByCommonID(common, "InspectionResult.Code", ComparisonOperator.Equal, code.Trim()));
				codes.SetAllWhereOperatives(codeOps);
				Result held = codes.ExecuteSql(out dsp);
				if (!held.IsSuccess || held.IsNoDataFound) return false;
			}
			SqlBuilder groups = new SqlBuilder(provider);
			groups.InitializeQuery();
			string keyName = groups.AddSelectColumnNamed(common, "FilterGroup.FilterGroupKey");
			string allName = groups.AddSelectColumnNamed(common, "FilterGroup.ShowAllCode");
			DBOperativeCollection ops = new DBOperativeCollection();
			ops.Add(new IDOperativeByCommonID(common, "FilterGroup.GroupType", ComparisonOperator.Equal, groupType));
			ops.Add(new IDOperativeByCommonID(common, "FilterGroup.InspectionTypeLinks.InspectionType", ComparisonOperator.Equal, inspectionTypeKey));
			groups.SetAllWhereOperatives(ops);
			Result r = groups.ExecuteSql(out dsp);
			if (r.IsNoDataFound) return true;
			if (!r.IsSuccess) return false;
			List<object> keys = new List<object>();
			foreach (System.Data.DataRow row in dsp.Tables[0].Rows)
			{
				if (Converter.CastToBool(row[allName])) return true;
				keys.Add(row[keyName]);
			}
			SqlBuilder links = new SqlBuilder(provider);
			links.InitializeQuery();
			links.AddSelectColumnNamed(common, "InspectionResultGroupLink.InspectionResult.Code");
			DBOperativeCollection linkOps = new DBOperativeCollection();
			linkOps.Add(new IDOperativeByCommonID(common, "InspectionResultGroupLink.FilterGroup", ComparisonOperator.In, keys));
			linkOps.Add(new IDOperativeByCommonID(common, "InspectionResultGroupLink.InspectionResult.Code", ComparisonOperator.Equal, (code ?? "").Trim()));
			links.SetAllWhereOperatives(linkOps);
			r = links.ExecuteSql(out dsp);
			return r.IsSuccess && !r.IsNoDataFound;
		}
	}

	/// <summary>
	/// Schedules the chosen components: loads each by the component type and its key, shows the schedule
	/// view, and on OK writes each ticked field (a CheckBox whose For names a bound box) to every one.
	/// </summary>
	public abstract class InspectionScheduleBaseApplet : ChildVisualApplet
	{
		private const string m_Chosen = "ScheduleChosen";

		protected abstract string CompListID { get; }
		protected abstract Type ComponentType { get; }
		protected abstract int Height { get; }
		protected abstract string Title { get; }
		protected abstract string ViewPage { get; }
		protected abstract int Width { get; }

		protected override Result SetDefaultValues()
		{
			Result r = base.SetDefaultValues();
			CompList.Add(ServerApplication.NewComponent(ComponentType, CurrentUser), CompListID);
			return r;
		}

		public Result InitView(ArrayList keys)
		{
			List<object> chosen = new List<object>();
			Result r = Result.Success;
			foreach (object key in keys ?? new ArrayList())
			{
				BusinessObject bo = ServerApplication.NewComponent(ComponentType, CurrentUser) as BusinessObject;
				EntityInfo info = EntityInfo.Of(ComponentType);
				info.Key.Property.SetValue(bo, BindingPath.ConvertTo(key, info.Key.Property.PropertyType), null);
				Result loaded = bo.LoadByKey();
				if (loaded.IsSuccess && !loaded.IsNoDataFound) chosen.Add(bo);
				else r += new Result(8001, ResultSeverity.Error, "Cannot load " + key);
			}
			SaveStateValue(m_Chosen, chosen);
			if (chosen.Count == 0) return r;
			DefaultTitle = Title;
			return OpenWindow(ViewPage, Width, Height);
		}

		public override Result InitView()
		{
			return InitView(new ArrayList());
		}

		/// <summary>The ticked fields: the bound path of the box each tick applies, with the box's value.</summary>
		protected List<KeyValuePair<string, object>> TickedFields()
		{
			List<KeyValuePair<string, object>> fields = new List<KeyValuePair<string, object>>();
			if (VContext.Page == null) return fields;
			foreach (Welririx.UI.Web.Controls.CheckBox tick in BindingPath.All<Welririx.UI.Web.Controls.CheckBox>(VContext.Page))
			{
				if (!tick.Checked || string.IsNullOrEmpty(tick.For)) continue;
				IValueControl box = Applet.FindIn(VContext.Page, tick.For) as IValueControl;
				if (box == null || string.IsNullOrEmpty(box.Bind)) continue;
				fields.Add(new KeyValuePair<string, object>(box.Bind, box.Value));
			}
			return fields;
		}

		/// <summary>OK: applies the ticked fields to every chosen component and saves each one.</summary>
		public virtual Result OnScheduleOkay()
		{
			if (!ValidatePageControls()) return Result.Success;
			List<KeyValuePair<string, object>> fields = TickedFields();
			if (fields.Count == 0) return OpenMessageBox("Tick the fields to apply.");
			Result r = Result.Success;
			List<object> chosen = GetStateValue(m_Chosen) as List<object> ?? new List<object>();
			for (int i = 0; i < fields.Count; i++)
			{
				// An employee assigned by the dialog must be an inspector; the ID is stored as checked.
				string id = Converter.CastToString(fields[i].Value).Trim();
				if (fields[i].Key.EndsWith(".EmployeeID") && id.Length > 0)
				{
					Welririx.Resources.IEmployee employee = ServerApplication.NewComponent<Welririx.Resources.IEmployee>(CurrentUser);
					employee.EmployeeID = id;
					if (!employee.LoadByKey().IsSuccess || !employee.IsInspector) return OpenMessageBox("The assigned employee is not an inspector.");
					fields[i] = new KeyValuePair<string, object>(fields[i].Key, id);
				}
			}
			foreach (BusinessObject bo in chosen)
			{
				foreach (KeyValuePair<string, object> f in fields)
				{
					string[] parts = f.Key.Split('.');
					BindingPath.SetOn(bo, parts, 1, f.Value);
				}
				r += ApplySchedule(bo);
				if (!r.IsSuccess) return r;
			}
			return CloseView(true);
		}

		/// <summary>Saves one scheduled component; the module's component may keep its flags in step.</summary>
		protected virtual Result ApplySchedule(BusinessObject component)
		{
			return component.Update();
		}

		public Result OnScheduleCancel()
		{
			return CloseView(false);
		}
	}
}

namespace Welririx.CDR
{
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.Data;

	public interface IFormulaHandler : IBusinessObject
	{
		int HandlerKey { get; set; }
		string HandlerDisplayName { get; set; }
		string ClassName { get; set; }
	}

	/// <summary>A formula handler (stand-in table FORMULAHANDLER): a .NET class that ServerApplication.InvokeSpecificEvent runs.</summary>
	[Table("FORMULAHANDLER")]
	public class FormulaHandler : BusinessObject, IFormulaHandler
	{
		[Column("HANDLERKEY", Key = true, Identity = true)]
		public int HandlerKey { get { return Get<int>(); } set { Set(value); } }

		[Column("HANDLERDISPLAYNAME")]
		public string HandlerDisplayName { get { return Get<string>(); } set { Set(value); } }

		[Column("CLASSNAME")]
		public string ClassName { get { return Get<string>(); } set { Set(value); } }
	}
}
