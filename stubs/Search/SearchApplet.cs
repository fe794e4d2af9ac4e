// Stand-in for the maker's framework, written from its callers in the Use inspections module.
// SearchApplet: criteria from the bound search controls, the query over the search grid's bound
// columns, and the results into the grid. A search used as a popup closes with the grid's state.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.Search
{
	public class SearchApplet : VisualApplet
	{
		private DBOperativeCollection m_FixedWheres;
		private bool m_SearchOnLoad;

		/// <summary>The product part of the common IDs the grid's binds use.</summary>
		protected virtual string CommonID
		{
			get
			{
				// A plain search window searches the classes of the applet that opened it.
				Type t = GetType() == typeof(SearchApplet) && ParentDelegate != null && ParentDelegate.Applet != null ? ParentDelegate.Applet.GetType() : GetType();
				return BusinessObjectCommon(t.Namespace);
			}
		}

		private static string BusinessObjectCommon(string ns)
		{
			return ns.StartsWith("Welririx.") ? ns.Substring(9) : ns;
		}

		/// <summary>The search view in a popup; it searches when it opens.</summary>
		public Result InitView(bool modal, bool searchOnLoad, string path)
		{
			m_SearchOnLoad = searchOnLoad;
			return base.InitView(modal, searchOnLoad, path);
		}

		protected Result InitView(bool modal, bool searchOnLoad, string path, DBOperativeCollection wheres)
		{
			m_FixedWheres = wheres;
			return InitView(modal, searchOnLoad, path);
		}

		protected override Result InitialLoad()
		{
			Result r = base.InitialLoad();
			if (m_SearchOnLoad || m_FixedWheres != null) r += PerformSearch();
			return r;
		}

		/// <summary>The grid that shows the results: the first grid of the view.</summary>
		protected GridState SearchGrid
		{
			get { return VContext.ControlValues.Values.OfType<GridState>().FirstOrDefault(); }
		}

		/// <summary>One criterion for each bound search control that has a value.</summary>
		protected DBOperativeCollection CriteriaFromControls()
		{
			DBOperativeCollection ops = new DBOperativeCollection();
			foreach (KeyValuePair<string, string> bound in ControlBinds)
			{
				// A box bound to one of the applet's components is part of a form, not a criterion.
				if (CompList.GetByID(bound.Value.Split('.')[0]) != null) continue;
				object value = VContext.ControlValues[bound.Key];
				string[] range = value as string[];
				if (range != null)
				{
					if (range[0].Trim().Length > 0)
						ops.Add(new IDOperativeByCommonID(CommonID, bound.Value, ComparisonOperator.GreaterEqual, Bound(range[0], false)));
					if (range[1].Trim().Length > 0)
					{
						object to = Bound(range[1], true);
						ops.Add(new IDOperativeByCommonID(CommonID, bound.Value, to is DateTime && ((DateTime)to).TimeOfDay == TimeSpan.Zero ? ComparisonOperator.LessThan : ComparisonOperator.LessEqual, to));
					}
				}
				else if (value is bool)
				{
					if ((bool)value) ops.Add(new IDOperativeByCommonID(CommonID, bound.Value, ComparisonOperator.Equal, true));
				}
				else
				{
					string text = Converter.CastToString(value).Trim();
					if (text.Length > 0) ops.Add(new IDOperativeByCommonID(CommonID, bound.Value, ComparisonOperator.Like, text));
				}
			}
			return ops;
		}

		/// <summary>A range bound typed as a number, a date (the upper one taken to the end of its day) or text.</summary>
		private static object Bound(string text, bool upper)
		{
			text = text.Trim();
			int n;
			if (int.TryParse(text, out n)) return n;
			DateTime d = Converter.CastToDateTime(text);
			if (d == NullDefault.DateTimeDefault) return text;
			return upper && d.TimeOfDay == TimeSpan.Zero ? d.AddDays(1) : d;
		}

		public virtual Result PerformSearch()
		{
			return PerformSearch(CriteriaFromControls(), false);
		}

		/// <summary>Searches with the control criteria and the given operatives added.</summary>
		public Result PerformSearchAddingWhereOps(DBOperativeCollection ops)
		{
			DBOperativeCollection all = CriteriaFromControls();
			all.AddRange(ops);
			return PerformSearch(all, false);
		}

		/// <summary>Runs the query over the grid's columns with the criteria (and those the view opened with).</summary>
		protected virtual Result PerformSearch(DBOperativeCollection wheres, bool substitute)
		{
			GridState gs = SearchGrid;
			if (gs == null) return new Result(32004, ResultSeverity.Error, "The search view has no grid");
			SqlBuilder sb = new SqlBuilder(CurrentUser == null ? null : CurrentUser.GetProvider());
			sb.InitializeQuery();
			DBOperativeCollection all = new DBOperativeCollection();
			if (m_FixedWheres != null && !substitute) all.AddRange(m_FixedWheres);
			if (wheres != null) all.AddRange(wheres);
			DataSetPager dsp;
			Result r;
			try
			{
				foreach (GridState.GridColumnState col in gs.Columns)
					if (!string.IsNullOrEmpty(col.Bind) && col.Bind.Contains(".")) col.DataColumn = sb.AddSelectColumnNamed(CommonID, col.Bind);
				if (gs.KeyColumn != null && gs.KeyColumn.Contains(".")) gs.KeyColumn = sb.AddSelectColumnNamed(CommonID, gs.KeyColumn);
				sb.SetAllWhereOperatives(all);
				r = sb.ExecuteSql(out dsp);
			}
			catch (ArgumentException e)
			{
				return new Result(32005, ResultSeverity.Error, e.Message);
			}
			if (!r.IsSuccess) return r;
			DataTablePager table = dsp.Tables[0];
			return LoadGridData(table, gs);
		}

		protected virtual Result LoadGridData(DataTablePager table, GridState gridState)
		{
			gridState.AddData(table);
			return Result.Success;
		}

		/// <summary>The popup's Select: closes with the grid's state.</summary>
		public Result OnSearchSelect()
		{
			GridState gs = SearchGrid;
			if (gs == null || gs.SelectedRows.Count == 0) return OpenMessageBox("Select a row first.");
			return CloseView(gs);
		}

		/// <summary>The popup's Close: closes with the grid's state and no row picked.</summary>
		public virtual Result OnSearchClose()
		{
			GridState gs = SearchGrid;
			if (gs != null) gs.ClearSelections();
			return CloseView(gs);
		}
	}
}
