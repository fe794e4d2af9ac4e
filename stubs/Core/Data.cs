// Stand-in for the maker's framework, written from its callers in the Use inspections module.
// Data: operatives (criteria by common ID, table references, given SQL text, nested groups) turned into
// parameterised SQL for SQLite, the query builder, data sources and pagers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq.Expressions;
using System.Text;
using Mono.Data.Sqlite;
using Welririx.Core.Data.Paging;

namespace Welririx.Core.Data
{
	public enum ComparisonOperator
	{
		Equal = 0,
		Eq = 0,
		EqualTo = 0,
		Equals = 0,
		IsEqualTo = 0,
		NotEqual = 1,
		GreaterThan = 2,
		GreaterEqual = 3,
		LessThan = 4,
		LessEqual = 5,
		LessThanOrEqual = 5,
		BeginsWith = 6,
		Contains = 7,
		Like = 8,
		IsNull = 9,
		IsNotNull = 10,
		In = 11,
		NotIn = 12
	}

	public enum Concatinator
	{
		And = 0,
		AND = 0,
		Or = 1,
		OR = 1
	}

	/// <summary>A connection to the SQLite database file that a setting names.</summary>
	[Serializable]
	public class DataProvider
	{
		private static DataProvider m_Default;

		public string DatabasePath { get; private set; }

		public DataProvider(string path)
		{
			DatabasePath = path;
		}

		/// <summary>The database of the Web.config setting "Welririx.Database", relative to the web root.</summary>
		public static DataProvider Default
		{
			get
			{
				if (m_Default == null)
				{
					string path = ConfigurationManager.AppSettings["Welririx.Database"] ?? "welririx.db";
					if (!Path.IsPathRooted(path)) path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path);
					m_Default = new DataProvider(path);
				}
				return m_Default;
			}
			set { m_Default = value; }
		}

		public SqliteConnection Open()
		{
			SqliteConnection conn = new SqliteConnection("Data Source=" + DatabasePath + ";Version=3;");
			conn.Open();
			using (SqliteCommand cmd = new SqliteCommand("PRAGMA foreign_keys=ON", conn)) cmd.ExecuteNonQuery();
			return conn;
		}

		/// <summary>How a value is handed to SQLite: dates as sortable text, flags as Y or N, enums as numbers.</summary>
		public static object ToDb(object value)
		{
			if (value == null) return DBNull.Value;
			if (value is DateTime)
			{
				DateTime dt = (DateTime)value;
				if (dt == NullDefault.DateTimeDefault) return DBNull.Value;
				return dt.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
			}
			if (value is bool) return (bool)value ? "Y" : "N";
			if (value is Enum) return Convert.ToInt32(value);
			return value;
		}

		private static SqliteCommand Command(SqliteConnection conn, string sql, IList<object> prms)
		{
			SqliteCommand cmd = new SqliteCommand(sql, conn);
			for (int i = 0; prms != null && i < prms.Count; i++)
				cmd.Parameters.Add(new SqliteParameter("@p" + i, ToDb(prms[i])));
			return cmd;
		}

		public DataTablePager Query(string sql, IList<object> prms)
		{
			using (SqliteConnection conn = Open())
			using (SqliteCommand cmd = Command(conn, sql, prms))
			using (IDataReader reader = cmd.ExecuteReader())
			{
				DataTablePager table = new DataTablePager();
				for (int i = 0; i < reader.FieldCount; i++)
				{
					string name = reader.GetName(i);
					while (table.Columns.Contains(name)) name += "_";
					table.Columns.Add(name, typeof(object));
				}
				while (reader.Read())
				{
					object[] values = new object[reader.FieldCount];
					reader.GetValues(values);
					table.Rows.Add(values);
				}
				table.AcceptChanges();
				return table;
			}
		}

		public int Execute(string sql, params object[] prms)
		{
			using (SqliteConnection conn = Open())
			using (SqliteCommand cmd = Command(conn, sql, prms))
				return cmd.ExecuteNonQuery();
		}

		/// <summary>Runs an insert and gives the new row's id.</summary>
		public long Insert(string sql, params object[] prms)
		{
			using (SqliteConnection conn = Open())
			{
				using (SqliteCommand cmd = Command(conn, sql, prms)) cmd.ExecuteNonQuery();
				using (SqliteCommand id = new SqliteCommand("SELECT last_insert_rowid()", conn)) return Convert.ToInt64(id.ExecuteScalar());
			}
		}

		public object ExecuteScalar(string sql, params object[] prms)
		{
			using (SqliteConnection conn = Open())
			using (SqliteCommand cmd = Command(conn, sql, prms))
				return cmd.ExecuteScalar();
		}

		public int GetInt(object value)
		{
			return Converter.CastToInt(value);
		}
	}

	/// <summary>One part of a query: a criterion, a table, given SQL text or a nested group.</summary>
	[Serializable]
	public abstract class DBOperative
	{
		public object Value { get; set; }
	}

	[Serializable]
	public class IDOperativeByCommonID : DBOperative
	{
		public string CommonID { get; set; }
		public string QualifiedCommonID { get; set; }
		public ComparisonOperator Operator { get; set; }

		public IDOperativeByCommonID(string commonId, string qualifiedCommonId)
		{
			CommonID = commonId;
			QualifiedCommonID = qualifiedCommonId;
		}

		public IDOperativeByCommonID(string commonId, string qualifiedCommonId, object value)
			: this(commonId, qualifiedCommonId, ComparisonOperator.Equal, value)
		{
		}

		public IDOperativeByCommonID(string commonId, string qualifiedCommonId, ComparisonOperator op, object value)
			: this(commonId, qualifiedCommonId)
		{
			Operator = op;
			Value = value;
		}
	}

	/// <summary>A table, by its physical name, that a query reads from.</summary>
	[Serializable]
	public class IDOperative : DBOperative
	{
		public string CommonID { get; set; }
		public string TableName { get; set; }

		public IDOperative(string commonId, string tableName)
		{
			CommonID = commonId;
			TableName = tableName;
		}
	}

	/// <summary>SQL text kept as it is given.</summary>
	[Serializable]
	public class IDOpFreeForm : DBOperative
	{
		public string Text { get; set; }

		public IDOpFreeForm(string text)
		{
			Text = text;
		}
	}

	/// <summary>A group of operatives joined by the inner concatenator, joined to the rest by the outer one.</summary>
	[Serializable]
	public class IDOpNestCollection : DBOperative
	{
		public DBOperativeCollection Operatives { get; private set; }
		public Concatinator Inner { get; private set; }
		public Concatinator Outer { get; private set; }

		public IDOpNestCollection(DBOperativeCollection operatives, Concatinator inner, Concatinator outer)
		{
			Operatives = operatives;
			Inner = inner;
			Outer = outer;
		}
	}

	[Serializable]
	public class DBOperativeCollection : List<DBOperative>
	{
		/// <summary>Adds a criterion written as a comparison on a business interface: x => x.A.B > value.</summary>
		public void Add<T>(Expression<Func<T, bool>> criterion)
		{
			BinaryExpression bin = criterion.Body as BinaryExpression;
			if (bin == null) throw new ArgumentException("A comparison is expected: " + criterion);
			string path = MemberPath(bin.Left);
			string name = typeof(T).Name;
			if (typeof(T).IsInterface && name.StartsWith("I")) name = name.Substring(1);
			object value = Expression.Lambda(Expression.Convert(bin.Right, typeof(object))).Compile().DynamicInvoke();
			ComparisonOperator op;
			switch (bin.NodeType)
			{
				case ExpressionType.Equal: op = ComparisonOperator.Equal; break;
				case ExpressionType.NotEqual: op = ComparisonOperator.NotEqual; break;
				case ExpressionType.GreaterThan: op = ComparisonOperator.GreaterThan; break;
				case ExpressionType.GreaterThanOrEqual: op = ComparisonOperator.GreaterEqual; break;
				case ExpressionType.LessThan: op = ComparisonOperator.LessThan; break;
				case ExpressionType.LessThanOrEqual: op = ComparisonOperator.LessEqual; break;
				default: throw new ArgumentException("Unsupported comparison: " + bin.NodeType);
			}
			Add(new IDOperativeByCommonID(typeof(T).Namespace.Replace("Welririx.", ""), name + "." + path, op, value));
		}

		private static string MemberPath(Expression e)
		{
			while (e is UnaryExpression) e = ((UnaryExpression)e).Operand;
			MemberExpression m = e as MemberExpression;
			if (m == null) return null;
			string parent = MemberPath(m.Expression);
			return parent == null ? m.Member.Name : parent + "." + m.Member.Name;
		}
	}
}
