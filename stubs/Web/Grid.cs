// Stand-in for the maker's framework, written from its callers in the Use inspections module.
// Grid and GridState: the grid renders an HTML table with a selection box per row; GridState is what
// the applet sees of it (columns with their ID and Bind, rows, selected rows, the selected key typed as
// the key column's value, deleted keys, added and updated rows).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.Core;

namespace Welririx.UI.Web.Controls
{
	/// <summary>A column of a grid, declared in the grid's markup or added by code.</summary>
	[ParseChildren(false)]
	public class GridColumn : Control
	{
		public GridColumn()
		{
		}

		public GridColumn(string id, string caption, string bind)
		{
			ID = id;
			Caption = caption;
			Bind = bind;
		}

		public string Caption { get; set; }
		public string Bind { get; set; }
		/// <summary>The result column this grid column shows; the Bind's physical column when empty.</summary>
		public string DataColumn { get; set; }
		/// <summary>Kept over postbacks, as an applet may show a column that the markup hides.</summary>
		public bool HideAlways
		{
			get { return ViewState["HideAlways"] is bool && (bool)ViewState["HideAlways"]; }
			set { ViewState["HideAlways"] = value; }
		}

		public DataType DataType { get; set; }
		public string ZoomColumn { get; set; }
		public int DecimalPlaces { get; set; }
		public string Moniker { get; set; }
		public string Zoom { get; set; }
		public string SourceMoniker { get; set; }
		public string SourceMode { get; set; }
		public Unit Width { get; set; }

		protected override void Render(HtmlTextWriter writer)
		{
		}
	}

	public class GridCommandState
	{
		public bool PostData { get; set; }
	}

	[Serializable]
	public class GridState
	{
		public class GridColumnState
		{
			public string ID { get; set; }
			public string Bind { get; set; }
			public string Caption { get; set; }
			public string DataColumn { get; set; }
			public bool Hidden { get; set; }
			public string Zoom { get; set; }
			public string ZoomColumn { get; set; }
			public string SourceMoniker { get; set; }
			public string SourceMode { get; set; }
		}

		public class GridCell
		{
			public GridColumnState Column { get; set; }
			public object Value { get; set; }
		}

		public class GridCellCollection : List<GridCell>
		{
			public GridCell this[string bind]
			{
				get { return this.FirstOrDefault(c => c.Column.Bind == bind || c.Column.ID == bind); }
			}
		}

		public class GridRow
		{
			public GridRow()
			{
				Cells = new GridCellCollection();
				Data = new Dictionary<string, object>();
			}

			public object Key { get; set; }
			/// <summary>Every value of the row's result record, by column name (zoom columns read it).</summary>
			public Dictionary<string, object> Data { get; private set; }
			public GridCellCollection Cells { get; private set; }
		}

		public class GridRowCollection : List<GridRow>
		{
		}

		public GridState()
		{
			Columns = new List<GridColumnState>();
			Rows = new GridRowCollection();
			SelectedRows = new GridRowCollection();
			AddedRows = new GridRowCollection();
			UpdatedRows = new GridRowCollection();
			DeletedKeys = new ArrayList();
			GridCommand = new GridCommandState();
			CanAdd = CanEdit = true;
		}

		public string ID { get; set; }
		public string KeyColumn { get; set; }
		public string SortColumn { get; set; }
		public string Bind { get; set; }
		public bool MultiSelect { get; set; }
		public List<GridColumnState> Columns { get; private set; }
		public GridRowCollection Rows { get; private set; }
		public GridRowCollection SelectedRows { get; private set; }
		public GridRowCollection AddedRows { get; private set; }
		public GridRowCollection UpdatedRows { get; private set; }
		public ArrayList DeletedKeys { get; private set; }
		public bool CanAdd { get; set; }
		public bool CanEdit { get; set; }
		private bool? m_CanDelete;

		/// <summary>Deleting is allowed until the applet says otherwise.</summary>
		public bool CanDelete
		{
			get { return m_CanDelete ?? true; }
			set { m_CanDelete = value; }
		}

		/// <summary>True once the applet has given or refused the grid its delete.</summary>
		public bool DeleteSet
		{
			get { return m_CanDelete.HasValue; }
		}
		/// <summary>-1 hides the grid, or its add link, or its delete button.</summary>
		public int ViewAccessID { get; set; }
		public int AddAccessID { get; set; }
		public int DeleteAccessID { get; set; }
		public GridCommandState GridCommand { get; private set; }

		/// <summary>The row being edited: an updated row, or a new one.</summary>
		public GridRow EditorRow
		{
			get { return UpdatedRows.Count > 0 ? UpdatedRows[0] : (AddedRows.Count > 0 ? AddedRows[0] : null); }
		}

		/// <summary>Starts editing a row (null for a new row): the editor holds a copy of its cells.</summary>
		public void Edit(GridRow row)
		{
			UpdatedRows.Clear();
			AddedRows.Clear();
			GridRow editor = new GridRow { Key = row == null ? null : row.Key };
			foreach (GridColumnState col in Columns)
			{
				GridCell cell = row == null ? null : row.Cells.FirstOrDefault(c => c.Column == col);
				editor.Cells.Add(new GridCell { Column = col, Value = cell == null ? null : cell.Value });
			}
			if (row == null) AddedRows.Add(editor);
			else UpdatedRows.Add(editor);
		}

		public void EndEdit()
		{
			UpdatedRows.Clear();
			AddedRows.Clear();
		}

		public object SelectedKey
		{
			get { return SelectedRows.Count > 0 ? SelectedRows[0].Key : null; }
		}

		public void ClearSelections()
		{
			SelectedRows.Clear();
		}

		/// <summary>The components a bound grid's collection is read from; the page sets them.</summary>
		[NonSerialized]
		internal ComponentList Components;

		/// <summary>A grid bound to a collection shows the collection's items each time it renders; a reload reads them again as stored.</summary>
		public Result Refresh(bool reload)
		{
			Welririx.Core.Business.IChildCollection items = Components == null ? null : BindingPath.GetValue(Components, Bind) as Welririx.Core.Business.IChildCollection;
			return reload && items != null ? items.Reload() : Result.Success;
		}

		public void SetCellValue(string rowId, GridColumnState column, object value)
		{
			GridRow row = rowId == "_EDITOR_RECORD_" ? (UpdatedRows.Count > 0 ? UpdatedRows[0] : AddedRows.FirstOrDefault()) : Rows.FirstOrDefault(r => Convert.ToString(r.Key) == rowId);
			if (row == null) return;
			GridCell cell = row.Cells.FirstOrDefault(c => c.Column == column);
			if (cell != null) cell.Value = value;
			else row.Cells.Add(new GridCell { Column = column, Value = value });
		}

		public Result AddData(DataTable table)
		{
			return AddData(table, false);
		}

		/// <summary>Fills the rows from a result table: each column takes its data column, or the one its ID names.</summary>
		public Result AddData(DataTable table, bool append)
		{
			if (!append)
			{
				Rows.Clear();
				SelectedRows.Clear();
			}
			if (table == null) return Result.NoDataFound;
			IEnumerable<DataRow> rows = table.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted);
			if (SortColumn != null && table.Columns.Contains(SortColumn))
				rows = rows.OrderBy(r => r[SortColumn] is DBNull ? 1 : 0).ThenBy(r => r[SortColumn] as IComparable);
			foreach (DataRow dr in rows.ToList())
			{
				GridRow row = new GridRow();
				foreach (DataColumn dc in table.Columns) row.Data[dc.ColumnName] = dr[dc] is DBNull ? null : dr[dc];
				foreach (GridColumnState col in Columns)
				{
					string name = col.DataColumn ?? col.ID;
					object v = name != null && table.Columns.Contains(name) ? dr[name] : null;
					row.Cells.Add(new GridCell { Column = col, Value = v is DBNull ? null : v });
				}
				if (KeyColumn != null && table.Columns.Contains(KeyColumn)) row.Key = TypedKey(dr[KeyColumn]);
				else if (row.Cells.Count > 0) row.Key = row.Cells[0].Value;
				Rows.Add(row);
			}
			return table.Rows.Count == 0 ? Result.NoDataFound : Result.Success;
		}

		/// <summary>Keys that read as whole numbers are ints, as the applets cast them.</summary>
		public static object TypedKey(object raw)
		{
			if (raw == null || raw is DBNull) return null;
			if (raw is long) return (int)(long)raw;
			return raw;
		}

		/// <summary>Applies what the browser posted: ticked rows, and the rows it asked to delete.</summary>
		public void ApplyPost(IList<int> selected, bool delete)
		{
			SelectedRows.Clear();
			DeletedKeys.Clear();
			foreach (int i in selected)
			{
				if (i < 0 || i >= Rows.Count) continue;
				SelectedRows.Add(Rows[i]);
				if (delete) DeletedKeys.Add(Rows[i].Key);
			}
		}
	}

	/// <summary>The grid: a table of its GridState's rows with a selection box per row.</summary>
	[ParseChildren(false)]
	public class Grid : WebControl, IPostBackDataHandler
	{
		private List<GridColumn> m_Columns;

		public Grid()
		{
		}

		public string Bind { get; set; }
		public string KeyColumn { get; set; }
		public bool UseBindForId { get; set; }
		public bool MultiSelect { get; set; }
		public string SortColumn { get; set; }
		// The rights the applet gives the grid live in its state, which stays with the applet.
		public int ViewAccessID { get { return State.ViewAccessID; } set { State.ViewAccessID = value; } }
		public int DeleteAccessID { get { return State.DeleteAccessID; } set { State.DeleteAccessID = value; } }
		public int AddAccessID { get { return State.AddAccessID; } set { State.AddAccessID = value; } }
		public bool CanAdd { get { return State.CanAdd; } set { State.CanAdd = value; } }
		public bool CanEdit { get { return State.CanEdit; } set { State.CanEdit = value; } }
		public bool CanDelete { get { return State.CanDelete; } set { State.CanDelete = value; } }
		/// <summary>Applet method run when a row is ticked and posted (for instance OnRowSelected).</summary>
		public string SelectMethod { get; set; }
		/// <summary>Applet method run with the key of a row whose edit link is used.</summary>
		public string EditMethod { get; set; }
		/// <summary>Applet method run by the grid's Add link.</summary>
		public string AddMethod { get; set; }
		/// <summary>Rows are edited in the grid: an edit link per row, a new-row link, one editor row at a time.</summary>
		public bool Editable { get; set; }

		/// <summary>The name under which an editor field posts: the grid's ID, "!", the column's bind.</summary>
		public string EditorName(GridState.GridColumnState col)
		{
			return ClientID + "!" + col.Bind;
		}

		public List<GridColumn> Columns
		{
			get
			{
				// Declared columns are read once the markup has added them; until then the list stays open.
				if (m_Columns == null || (m_Columns.Count == 0 && Controls.OfType<GridColumn>().Any()))
				{
					m_Columns = new List<GridColumn>();
					foreach (Control c in Controls)
						if (c is GridColumn) m_Columns.Add((GridColumn)c);
				}
				return m_Columns;
			}
		}

		private GridState m_State;

		/// <summary>The state the grid shows; the page keeps it in the applet's control values.</summary>
		public GridState State
		{
			get
			{
				if (m_State == null)
				{
					m_State = new GridState();
					SyncColumns(m_State);
				}
				return m_State;
			}
			set
			{
				m_State = value;
				if (m_State != null) SyncColumns(m_State);
			}
		}

		/// <summary>Makes the state's columns those of the grid, keeping them when they already match.</summary>
		public void SyncColumns(GridState state)
		{
			state.ID = ClientID;
			state.KeyColumn = KeyColumn ?? state.KeyColumn;
			state.SortColumn = SortColumn ?? state.SortColumn;
			state.Bind = Bind;
			state.MultiSelect = MultiSelect;
			// Columns that code adds live in the state; a grid without declared columns keeps them.
			if (Columns.Count == 0) return;
			List<GridState.GridColumnState> cols = Columns.Select(c => new GridState.GridColumnState
			{
				ID = UseBindForId && c.Bind != null ? c.Bind : c.ID,
				Bind = c.Bind,
				Caption = c.Caption,
				DataColumn = c.DataColumn ?? c.ID,
				Hidden = c.HideAlways,
				Zoom = c.Zoom,
				ZoomColumn = c.ZoomColumn,
				SourceMoniker = c.SourceMoniker,
				SourceMode = c.SourceMode
			}).ToList();
			bool same = cols.Count == state.Columns.Count && cols.Select(c => c.ID + "|" + c.Bind).SequenceEqual(state.Columns.Select(c => c.ID + "|" + c.Bind));
			if (!same)
			{
				state.Columns.Clear();
				state.Columns.AddRange(cols);
			}
			else
			{
				for (int i = 0; i < cols.Count; i++) state.Columns[i].Hidden = cols[i].Hidden;
			}
		}

		public Result AddData(DataTable table)
		{
			return AddData(table, false);
		}

		public Result AddData(DataTable table, bool append)
		{
			SyncColumns(State);
			return State.AddData(table, append);
		}

		/// <summary>A cell's text: a column with a source applet (an address column) asks it for the text.</summary>
		private static string CellText(GridState.GridColumnState col, object value)
		{
			if (!string.IsNullOrEmpty(col.SourceMoniker) && value != null)
			{
				Type source = ServerApplication.FindType(col.SourceMoniker);
				System.Reflection.MethodInfo m = source == null ? null : source.GetMethod("ColumnText");
				if (m != null) return Converter.CastToString(m.Invoke(null, new object[] { value, col.SourceMode }));
			}
			return Converter.CastToString(value);
		}

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			if (Page != null) Page.RegisterRequiresPostBack(this);
		}

		private readonly List<int> m_PostedSelection = new List<int>();

		public IList<int> PostedSelection
		{
			get { return m_PostedSelection; }
		}

		public bool LoadPostData(string postDataKey, System.Collections.Specialized.NameValueCollection postCollection)
		{
			m_PostedSelection.Clear();
			string[] values = postCollection.GetValues(UniqueID + "$sel");
			if (values != null)
				foreach (string v in values)
				{
					int i;
					if (int.TryParse(v, out i)) m_PostedSelection.Add(i);
				}
			return false;
		}

		public void RaisePostDataChangedEvent()
		{
		}

		/// <summary>The row being edited: a text box per bound column, with save and cancel.</summary>
		private void RenderEditor(HtmlTextWriter writer, GridState gs, GridState.GridRow editor)
		{
			writer.Write("<tr class=\"editor\"><td></td>");
			foreach (GridState.GridColumnState col in gs.Columns.Where(c => !c.Hidden))
			{
				GridState.GridCell cell = editor.Cells.FirstOrDefault(c => c.Column == col);
				string value = Converter.CastToString(cell == null ? null : cell.Value);
				writer.Write("<td><input type=\"text\" name=\"" + EditorName(col) + "\" value=\"" + HttpUtility.HtmlAttributeEncode(value) + "\"/></td>");
			}
			writer.Write("<td><button type=\"submit\" name=\"__cmd\" value=\"__SaveRow|" + ClientID + "\">Save row</button>");
			writer.Write("<button type=\"submit\" name=\"__cmd\" value=\"__CancelRow|" + ClientID + "\">Cancel</button></td></tr>");
		}

		/// <summary>Takes what was typed in the editor row into its cells, and into the control values.</summary>
		public void ReadEditor(System.Collections.Specialized.NameValueCollection form, Hashtable values)
		{
			GridState.GridRow editor = State.EditorRow;
			if (editor == null) return;
			foreach (GridState.GridColumnState col in State.Columns.Where(c => c.Bind != null))
			{
				string posted = form[EditorName(col)];
				if (posted == null) continue;
				GridState.GridCell cell = editor.Cells.FirstOrDefault(c => c.Column == col);
				if (cell == null) editor.Cells.Add(cell = new GridState.GridCell { Column = col });
				cell.Value = posted;
				values[EditorName(col)] = posted;
			}
		}

		protected override void Render(HtmlTextWriter writer)
		{
			GridState gs = State;
			SyncColumns(gs);
			if (gs.ViewAccessID == -1) return;
			writer.Write("<table class=\"grid\" id=\"" + ClientID + "\"><thead><tr><th></th>");
			foreach (GridState.GridColumnState col in gs.Columns.Where(c => !c.Hidden))
				writer.Write("<th>" + HttpUtility.HtmlEncode(col.Caption ?? col.ID) + "</th>");
			if (!string.IsNullOrEmpty(EditMethod) && gs.CanEdit) writer.Write("<th></th>");
			writer.Write("</tr></thead><tbody>");
			GridState.GridRow editor = gs.EditorRow;
			if (editor != null && gs.AddedRows.Contains(editor)) RenderEditor(writer, gs, editor);
			for (int i = 0; i < gs.Rows.Count; i++)
			{
				GridState.GridRow row = gs.Rows[i];
				if (editor != null && Equals(Convert.ToString(row.Key), Convert.ToString(editor.Key)) && gs.UpdatedRows.Contains(editor))
				{
					RenderEditor(writer, gs, editor);
					continue;
				}
				bool selected = gs.SelectedRows.Contains(row);
				writer.Write("<tr><td><input type=\"" + (MultiSelect ? "checkbox" : "checkbox") + "\" name=\"" + UniqueID + "$sel\" value=\"" + i + "\"" + (selected ? " checked=\"checked\"" : "") + "/></td>");
				foreach (GridState.GridCell cell in row.Cells.Where(c => !c.Column.Hidden))
				{
					string text = HttpUtility.HtmlEncode(CellText(cell.Column, cell.Value));
					if (!string.IsNullOrEmpty(cell.Column.Zoom) && cell.Value != null)
						text = "<button type=\"submit\" class=\"zoom\" name=\"__cmd\" value=\"__Zoom|" + ClientID + "|" + gs.Columns.IndexOf(cell.Column) + ":" + i + "\">" + text + "</button>";
					writer.Write("<td>" + text + "</td>");
				}
				if (!string.IsNullOrEmpty(EditMethod) && gs.CanEdit)
					writer.Write("<td><button type=\"submit\" name=\"__cmd\" value=\"" + EditMethod + "|" + ClientID + "|" + HttpUtility.HtmlAttributeEncode(Converter.CastToString(row.Key)) + "\">Edit</button></td>");
				else if (Editable && gs.CanEdit)
					writer.Write("<td><button type=\"submit\" name=\"__cmd\" value=\"__EditRow|" + ClientID + "|" + i + "\">Edit</button></td>");
				writer.Write("</tr>");
			}
			writer.Write("</tbody></table>");
			if (gs.Rows.Count == 0) writer.Write("<p class=\"empty\" id=\"" + ClientID + "_empty\">No rows.</p>");
			if (!string.IsNullOrEmpty(SelectMethod))
				writer.Write("<button type=\"submit\" name=\"__cmd\" value=\"" + SelectMethod + "|" + ClientID + "\">Use ticked row</button>");
			if (Editable && gs.CanAdd && gs.AddAccessID != -1 && editor == null)
				writer.Write("<button type=\"submit\" name=\"__cmd\" value=\"__NewRow|" + ClientID + "\">New row</button>");
			if (!string.IsNullOrEmpty(AddMethod) && gs.CanAdd && gs.AddAccessID != -1)
				writer.Write("<button type=\"submit\" name=\"__cmd\" value=\"" + AddMethod + "|" + ClientID + "\">Add</button>");
			if (gs.CanDelete && gs.DeleteAccessID != -1 && !string.IsNullOrEmpty(Bind))
				writer.Write("<button type=\"submit\" name=\"__cmd\" value=\"__DeleteGridRows|" + ClientID + "\">Delete ticked</button>");
			ControlMessages.RenderAfter(this, writer);
		}
	}
}
