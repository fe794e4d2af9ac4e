// Stand-in for the maker's framework, written from its callers in the Use inspections module.
// Employees (stand-in table EMPLOYEE) and access items (ACCESSITEM), as business objects.
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.Resources
{
	public interface IEmployee : IBusinessObject
	{
		string EmployeeID { get; set; }
		string Name { get; set; }
		bool IsInspector { get; set; }
	}

	[Table("EMPLOYEE")]
	public class Employee : BusinessObject, IEmployee
	{
		[Column("EMPLOYEEID", Key = true)]
		public string EmployeeID { get { return Get<string>(); } set { Set(value); } }

		[Column("NAME")]
		public string Name { get { return Get<string>(); } set { Set(value); } }

		[Column("ISINSPECTOR")]
		public bool IsInspector { get { return Get<bool>(); } set { Set(value); } }
	}
}

namespace Welririx.Core.AccessControl
{
	public interface IAccessItem : IBusinessObject
	{
		int AccessId { get; set; }
		string Path { get; set; }
	}

	[Table("ACCESSITEM")]
	public class AccessItem : BusinessObject, IAccessItem
	{
		[Column("ACCESSID", Key = true)]
		public int AccessId { get { return Get<int>(); } set { Set(value); } }

		[Column("PATH")]
		public string Path { get { return Get<string>(); } set { Set(value); } }
	}
}
