// Stand-in for the maker's framework, written from its callers in the Use inspections module.
// Addresses (stand-in table ADDRESS): what a search selects of an address, the tables it needs, and
// the address column's text ("Compact" mode) that grids show for an address key.
using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web;

namespace Welririx.Property
{
	public interface IAddress : IBusinessObject
	{
		int AddressKey { get; set; }
		string Street { get; set; }
		string City { get; set; }
		string Compact { get; }
		Result GetSearchParams(string common, string path, DBOperativeCollection selects, DBOperativeCollection wheres, object options, bool distinct, bool required);
		Result AddTablesToSchema(SchemaLoader loader, string common, string path, ref CDBSchema schema);
	}

	[Table("ADDRESS")]
	public class Address : BusinessObject, IAddress
	{
		[Column("ADDRKEY", Key = true, Identity = true)]
		public int AddressKey { get { return Get<int>(); } set { Set(value); } }

		[Column("STREET")]
		public string Street { get { return Get<string>(); } set { Set(value); } }

		[Column("CITY")]
		public string City { get { return Get<string>(); } set { Set(value); } }

		public string Compact
		{
			get { return (Street + ", " + City).Trim(' ', ','); }
		}

		/// <summary>A search over addresses selects the address key; grids show it as text.</summary>
		public Result GetSearchParams(string common, string path, DBOperativeCollection selects, DBOperativeCollection wheres, object options, bool distinct, bool required)
		{
			if (selects != null) selects.Add(new IDOperativeByCommonID(common, path));
			return Result.Success;
		}

		public Result AddTablesToSchema(SchemaLoader loader, string common, string path, ref CDBSchema schema)
		{
			return loader.AddToSchemaByCommonID(common, path, ref schema);
		}
	}

	/// <summary>Gives grids the text of an address column.</summary>
	public class AddressColumnsApplet : VisualApplet
	{
		public static string ColumnText(object key, string mode)
		{
			Address a = new Address { UserInfo = ServerApplication.UserInfoOf(null) };
			a.AddressKey = Converter.CastToInt(key);
			return a.LoadByKey().IsSuccess ? a.Compact : Converter.CastToString(key);
		}
	}
}
