// Stand-in for the maker's framework, written from its callers in the Use inspections module.
// SqlBuilder: resolves common IDs to tables, joins and columns and builds parameterised SELECTs.
// DataSource, SchemaLoader and CDBSchema are the schema-first way of building the same query.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace Welririx.Core.Data.Paging
{
	/// <summary>One result table of a query.</summary>
	[Serializable]
	public class DataTablePager : DataTable
	{
	}

	/// <summary>The result tables of a query.</summary>
	[Serializable]
	public class DataSetPager
	{
		public List<DataTablePager> Tables { get; private set; }

		public DataSetPager()
		{
			Tables = new List<DataTablePager>();
		}
	}
}

namespace Welririx.Core.Data
{
	using Welririx.Core.Data.Paging;

	public class SqlBuilder
	{
		private readonly DataProvider m_Provider;
		private EntityInfo m_Root;
		private string m_RootAlias;
		private readonly List<string> m_Joins = new List<string>();
		private readonly Dictionary<string, string> m_Aliases = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		private readonly List<string> m_Selects = new List<string>();
		private readonly List<string> m_SelectNames = new List<string>();
		private readonly List<string> m_OutputNames = new List<string>();
		private readonly List<string> m_OrderBy = new List<string>();
		private readonly List<string> m_ExtraTables = new List<string>();
		private DBOperativeCollection m_Wheres;

		public SqlBuilder(DataProvider provider)
		{
			m_Provider = provider ?? DataProvider.Default;
		}

		public bool Distinct { get; set; }

		public void InitializeQuery()
		{
			m_Root = null;
			m_RootAlias = null;
			m_Joins.Clear();
			m_Aliases.Clear();
			m_Selects.Clear();
			m_SelectNames.Clear();
			m_OutputNames.Clear();
			m_OrderBy.Clear();
			m_ExtraTables.Clear();
			m_Wheres = null;
		}

		public void SetRoot(EntityInfo root)
		{
			if (m_Root != null) return;
			m_Root = root;
			m_RootAlias = root.Table;
			m_Aliases[root.Type.Name] = m_RootAlias;
		}

		public void SetAllWhereOperatives(DBOperativeCollection wheres)
		{
			m_Wheres = wheres;
		}

		/// <summary>Makes sure the tables along the path are joined.</summary>
		public Result AddTableToQuery(string common, string path)
		{
			ResolveTable(common, path);
			return Result.Success;
		}

		/// <summary>Adds a table by its physical name to the FROM list.</summary>
		public void AddTable(string table)
		{
			if (m_Root == null)
			{
				EntityInfo info = EntityInfoOfTable(table);
				if (info != null)
				{
					SetRoot(info);
					return;
				}
			}
			if (!string.Equals(table, m_RootAlias, StringComparison.OrdinalIgnoreCase) && !m_ExtraTables.Contains(table)) m_ExtraTables.Add(table);
		}

		public Result AddSelectColumn(string common, string path)
		{
			AddSelectColumnNamed(common, path);
			return Result.Success;
		}

		/// <summary>Selects the column a common ID names; gives the result column's name, its physical name made unique.</summary>
		public string AddSelectColumnNamed(string common, string path)
		{
			string col = ResolveColumn(common, path);
			int at = m_SelectNames.IndexOf(col);
			if (at >= 0) return m_OutputNames[at];
			string name = col.Substring(col.IndexOf('.') + 1);
			while (m_OutputNames.Contains(name)) name += "_";
			m_SelectNames.Add(col);
			m_OutputNames.Add(name);
			m_Selects.Add(col + " AS " + name);
			return name;
		}

		/// <summary>Adds all columns of the root table, as a business object load needs them.</summary>
		public void SelectAllOfRoot()
		{
			m_Selects.Add(m_RootAlias + ".*");
		}

		public Result AddOrderBy(string common, string path)
		{
			m_OrderBy.Add(ResolveColumn(common, path));
			return Result.Success;
		}

		public Result ExecuteSql(out DataSetPager result)
		{
			result = new DataSetPager();
			List<object> prms = new List<object>();
			string sql = BuildSelect(prms);
			try
			{
				result.Tables.Add(m_Provider.Query(sql, prms));
				return result.Tables[0].Rows.Count == 0 ? Result.NoDataFound : Result.Success;
			}
			catch (Exception e)
			{
				return new Result(5001, ResultSeverity.Error, e.Message + " [" + sql + "]");
			}
		}

		public string BuildSelect(List<object> prms)
		{
			// The WHERE clause is built first: the columns it names add their joins.
			string where = m_Wheres == null ? "" : BuildWhere(m_Wheres, prms);
			if (m_Root == null) throw new InvalidOperationException("The query names no table");
			StringBuilder sb = new StringBuilder("SELECT ");
			if (Distinct) sb.Append("DISTINCT ");
			sb.Append(m_Selects.Count == 0 ? m_RootAlias + ".*" : string.Join(", ", m_Selects));
			sb.Append(" FROM ").Append(m_Root.Table);
			foreach (string t in m_ExtraTables) sb.Append(", ").Append(t);
			foreach (string j in m_Joins) sb.Append(' ').Append(j);
			if (where.Length > 0) sb.Append(" WHERE ").Append(where);
			if (m_OrderBy.Count > 0) sb.Append(" ORDER BY ").Append(string.Join(", ", m_OrderBy));
			return sb.ToString();
		}

		private static EntityInfo EntityInfoOfTable(string table)
		{
			foreach (System.Reflection.Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = asm.GetTypes(); }
				catch (System.Reflection.ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
				foreach (Type t in types)
				{
					TableAttribute ta = (TableAttribute)Attribute.GetCustomAttribute(t, typeof(TableAttribute), false);
					if (ta != null && string.Equals(ta.Name, table, StringComparison.OrdinalIgnoreCase)) return EntityInfo.Of(t);
				}
			}
			return null;
		}

		private string[] Start(string common, string path, out EntityInfo info)
		{
			string[] parts = path.Split('.');
			info = EntityInfo.ForName(common, parts[0]);
			if (info == null) throw new ArgumentException("Unknown class in common ID " + common + ":" + path);
			if (m_Root == null) SetRoot(info);
			else if (info.Type != m_Root.Type && !m_Aliases.ContainsKey(parts[0]))
			{
				// A path that starts at another class joins that class to the root through the root's reference to it.
				foreach (PropertyMap m in m_Root.Maps)
				{
					if (m.Kind == MapKind.Reference && m.Target == info.Type)
					{
						m_Aliases[parts[0]] = Join(m_Root.Type.Name + "." + m.Name, m_RootAlias, m.Column, info, info.Key.Column);
						break;
					}
				}
			}
			return parts;
		}

		private string AliasOfStart(string[] parts, EntityInfo info)
		{
			string alias;
			if (m_Aliases.TryGetValue(parts[0], out alias)) return alias;
			if (info.Type == m_Root.Type) return m_RootAlias;
			throw new ArgumentException("Class " + parts[0] + " cannot be joined to " + m_Root.Type.Name);
		}

		private string Join(string pathKey, string fromAlias, string fromColumn, EntityInfo target, string targetColumn)
		{
			string alias;
			if (m_Aliases.TryGetValue(pathKey, out alias)) return alias;
			alias = target.Table;
			int n = 2;
			while (m_Aliases.ContainsValue(alias)) alias = target.Table + n++;
			m_Aliases[pathKey] = alias;
			m_Joins.Add("LEFT JOIN " + target.Table + " " + alias + " ON " + alias + "." + targetColumn + " = " + fromAlias + "." + fromColumn);
			return alias;
		}

		/// <summary>Joins the class a reference or collection property leads to.</summary>
		private string JoinStep(string pathKey, string alias, EntityInfo info, PropertyMap map)
		{
			EntityInfo target = EntityInfo.Of(map.Target);
			return map.Kind == MapKind.Reference
				? Join(pathKey, alias, map.Column, target, target.Key.Column)
				: Join(pathKey, alias, info.Key.Column, target, map.Column);
		}

		/// <summary>Joins every class along the path.</summary>
		public string ResolveTable(string common, string path)
		{
			EntityInfo info;
			string[] parts = Start(common, path, out info);
			string alias = AliasOfStart(parts, info);
			string prefix = parts[0];
			for (int i = 1; i < parts.Length; i++)
			{
				PropertyMap map = info.Map(parts[i]);
				if (map == null || map.Kind == MapKind.Value) throw new ArgumentException("No class at " + parts[i] + " in " + path);
				alias = JoinStep(prefix + "." + parts[i], alias, info, map);
				prefix += "." + parts[i];
				info = EntityInfo.Of(map.Target);
			}
			return alias;
		}

		/// <summary>
		/// The column a common ID names, as alias.COLUMN. A path that ends at a reference, or at the key of
		/// the referenced class, is the foreign key column itself, so no join is needed for it.
		/// </summary>
		public string ResolveColumn(string common, string path)
		{
			EntityInfo info;
			string[] parts = Start(common, path, out info);
			string alias = AliasOfStart(parts, info);
			string prefix = parts[0];
			for (int i = 1; i < parts.Length; i++)
			{
				PropertyMap map = info.Map(parts[i]);
				if (map == null) throw new ArgumentException("Unknown property " + parts[i] + " in common ID " + path);
				if (map.Kind == MapKind.Value) return alias + "." + map.Column;
				EntityInfo target = EntityInfo.Of(map.Target);
				if (map.Kind == MapKind.Reference)
				{
					if (i == parts.Length - 1) return alias + "." + map.Column;
					if (i == parts.Length - 2 && string.Equals(target.Key.Name, parts[i + 1], StringComparison.OrdinalIgnoreCase))
						return alias + "." + map.Column;
				}
				alias = JoinStep(prefix + "." + parts[i], alias, info, map);
				prefix += "." + parts[i];
				info = target;
			}
			return alias + "." + info.Key.Column;
		}

		public string BuildWhere(DBOperativeCollection ops, List<object> prms)
		{
			StringBuilder sb = new StringBuilder();
			foreach (DBOperative op in ops)
			{
				string piece = Piece(op, prms);
				if (piece == null) continue;
				if (sb.Length > 0)
				{
					IDOpNestCollection nest = op as IDOpNestCollection;
					sb.Append(nest != null && nest.Outer == Concatinator.Or ? " OR " : " AND ");
				}
				sb.Append(piece);
			}
			return sb.ToString();
		}

		private string Piece(DBOperative op, List<object> prms)
		{
			if (op is IDOperative)
			{
				AddTable(((IDOperative)op).TableName);
				return null;
			}
			if (op is IDOpFreeForm) return "(" + ((IDOpFreeForm)op).Text + ")";
			IDOpNestCollection nest = op as IDOpNestCollection;
			if (nest != null)
			{
				List<string> pieces = new List<string>();
				foreach (DBOperative inner in nest.Operatives)
				{
					string p = Piece(inner, prms);
					if (p != null) pieces.Add(p);
				}
				if (pieces.Count == 0) return null;
				return "(" + string.Join(nest.Inner == Concatinator.Or ? " OR " : " AND ", pieces) + ")";
			}
			IDOperativeByCommonID crit = (IDOperativeByCommonID)op;
			return Condition(ResolveColumn(crit.CommonID, crit.QualifiedCommonID), crit.Operator, crit.Value, prms);
		}

		private static string Param(List<object> prms, object value)
		{
			prms.Add(value);
			return "@p" + (prms.Count - 1);
		}

		/// <summary>One comparison. The text "null" as a value stands for SQL NULL.</summary>
		public static string Condition(string col, ComparisonOperator op, object value, List<object> prms)
		{
			bool isNull = value == null || value is DBNull || (value is string && string.Equals((string)value, "null", StringComparison.OrdinalIgnoreCase));
			switch (op)
			{
				case ComparisonOperator.IsNull: return col + " IS NULL";
				case ComparisonOperator.IsNotNull: return col + " IS NOT NULL";
				case ComparisonOperator.Equal: return isNull ? col + " IS NULL" : col + " = " + Param(prms, value);
				case ComparisonOperator.NotEqual: return isNull ? col + " IS NOT NULL" : col + " <> " + Param(prms, value);
				case ComparisonOperator.GreaterThan: return col + " > " + Param(prms, value);
				case ComparisonOperator.GreaterEqual: return col + " >= " + Param(prms, value);
				case ComparisonOperator.LessThan: return col + " < " + Param(prms, value);
				case ComparisonOperator.LessEqual: return col + " <= " + Param(prms, value);
				case ComparisonOperator.BeginsWith: return col + " LIKE " + Param(prms, Converter.CastToString(value) + "%");
				case ComparisonOperator.Contains: return col + " LIKE " + Param(prms, "%" + Converter.CastToString(value) + "%");
				case ComparisonOperator.Like:
					string pattern = Converter.CastToString(value).Replace('*', '%');
					if (pattern.IndexOf('%') < 0 && pattern.IndexOf('_') < 0) pattern += "%";
					return col + " LIKE " + Param(prms, pattern);
				case ComparisonOperator.In:
				case ComparisonOperator.NotIn:
					List<string> items = new List<string>();
					IEnumerable list = value as IEnumerable;
					if (list == null || value is string) list = new object[] { value };
					foreach (object item in list) items.Add(Param(prms, item));
					if (items.Count == 0) return op == ComparisonOperator.In ? "1 = 0" : "1 = 1";
					return col + (op == ComparisonOperator.In ? " IN (" : " NOT IN (") + string.Join(", ", items) + ")";
			}
			throw new ArgumentException("Unknown operator " + op);
		}
	}

	/// <summary>The tables of a query, named by common IDs.</summary>
	public class CDBSchema
	{
		public string CommonID;
		public readonly List<string> Paths = new List<string>();
	}

	public class SchemaLoader
	{
		public DataProvider Provider { get; private set; }

		public SchemaLoader(DataProvider provider)
		{
			Provider = provider;
		}

		public Result GenerateSchemaByCommonID(string common, string path, ref CDBSchema schema)
		{
			schema = new CDBSchema { CommonID = common };
			schema.Paths.Add(path);
			return Result.Success;
		}

		public Result AddToSchemaByCommonID(string common, string path, ref CDBSchema schema)
		{
			if (schema == null) return GenerateSchemaByCommonID(common, path, ref schema);
			schema.Paths.Add(path);
			return Result.Success;
		}
	}

	public class DataSource
	{
		private CDBSchema m_Schema;
		private DataProvider m_Provider;

		public Result Init(CDBSchema schema, DataProvider provider)
		{
			m_Schema = schema;
			m_Provider = provider;
			return Result.Success;
		}

		/// <summary>Selects the listed columns over the schema's tables into one table.</summary>
		public Result Select_AsSingleTable(DBOperativeCollection selects, DBOperativeCollection wheres, DBOperativeCollection orderBy, ref DataSetPager result)
		{
			SqlBuilder sb = new SqlBuilder(m_Provider);
			sb.InitializeQuery();
			try
			{
				foreach (DBOperative op in selects)
				{
					IDOperativeByCommonID c = op as IDOperativeByCommonID;
					if (c != null) sb.AddSelectColumn(c.CommonID, c.QualifiedCommonID);
				}
				if (m_Schema != null)
					foreach (string path in m_Schema.Paths) sb.AddTableToQuery(m_Schema.CommonID, path);
				if (orderBy != null)
					foreach (DBOperative op in orderBy)
					{
						IDOperativeByCommonID c = op as IDOperativeByCommonID;
						if (c != null) sb.AddOrderBy(c.CommonID, c.QualifiedCommonID);
					}
				sb.SetAllWhereOperatives(wheres);
			}
			catch (ArgumentException e)
			{
				return new Result(5002, ResultSeverity.Error, e.Message);
			}
			Result r = sb.ExecuteSql(out result);
			return r.IsNoDataFound ? Result.Success : r;
		}
	}
}
