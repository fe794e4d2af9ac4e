using System;
using System.IO;
using Welririx.Core;
using Welririx.Core.Data;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Welririx.CDR.Use.Tests
{
	/// <summary>
	/// A fresh SQLite database from the schema files, made the default, with the module's strings.
	/// </summary>
	public sealed class TestDatabase : IDisposable
	{
		public DataProvider Provider { get; private set; }

		public TestDatabase()
			: this(Path.Combine(Path.GetTempPath(), "welririx-test-" + Guid.NewGuid().ToString("N") + ".db"))
		{
		}

		public TestDatabase(string path)
		{
			string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
			Provider = new DataProvider(path);
			Run(File.ReadAllText(Path.Combine(dir, "stubs.sql")));
			Run(File.ReadAllText(Path.Combine(dir, "module.sql")));
			DataProvider.Default = Provider;
			ServerApplication.Strings.FilePath = Path.Combine(dir, "Strings.txt");
		}

		/// <summary>Runs SQL statements separated by semicolons at line ends.</summary>
		public void Run(string sql)
		{
			foreach (string statement in sql.Split(new[] { ";\n", ";\r\n" }, StringSplitOptions.RemoveEmptyEntries))
			{
				if (statement.Trim().Length > 0) Provider.Execute(statement);
			}
		}

		public object Scalar(string sql, params object[] args)
		{
			return Provider.ExecuteScalar(sql, args);
		}

		/// <summary>The first row of a query, its values as the module shows them, joined by "|".</summary>
		public string Row(string sql)
		{
			System.Data.DataRow row = Provider.Query(sql, null).Rows[0];
			return string.Join("|", Array.ConvertAll(row.ItemArray, Converter.CastToString));
		}

		public void Dispose()
		{
			File.Delete(Provider.DatabasePath);
		}
	}
}
