// Stand-in for the maker's framework, written from its callers in the Use inspections module.
// The signed-in user and their rights. Sign-in is not rebuilt: the user is the employee that the
// Web.config setting "Welririx.CurrentUser" names. Rights are access paths held in the stand-in table
// USERRIGHT; holding a path holds everything below it. Server licences are never held.
using System;
using System.Configuration;
using Welririx.Core.Data;
using Welririx.Resources;

namespace Welririx.Core.AccessControl
{
	public interface IAccessUser : IComponent
	{
		IEmployee Employee { get; }
		bool HasAccess(string[] accessPath);
		bool HaveAccRight(string typePath, string statusPath);
		int GetAccessId(string[] accessPath, out Result result);
		Result GetAccPath(int accessId, ref string accessPath);
		DataProvider GetProvider();
		bool HasPurchasedServerLicense(string licenseName);
	}

	public class AccessUser : IAccessUser
	{
		private readonly IEmployee m_Employee;

		public AccessUser(string employeeId, DataProvider provider)
		{
			UserInfo = new UserInfo { EmployeeID = employeeId, UsersDefaultProvider = provider ?? DataProvider.Default };
			m_Employee = ServerApplication.NewComponent<IEmployee>(UserInfo);
			m_Employee.EmployeeID = employeeId;
			m_Employee.LoadByKey();
		}

		/// <summary>The user that the Web.config setting names.</summary>
		public static AccessUser FromSettings()
		{
			return new AccessUser(ConfigurationManager.AppSettings["Welririx.CurrentUser"] ?? " ", DataProvider.Default);
		}

		public UserInfo UserInfo { get; set; }

		public IEmployee Employee
		{
			get { return m_Employee; }
		}

		public DataProvider GetProvider()
		{
			return UserInfo.UsersDefaultProvider;
		}

		/// <summary>True when the user holds the path or a path above it.</summary>
		public bool HasAccess(string[] accessPath)
		{
			return HasRight(string.Join("/", accessPath));
		}

		private bool HasRight(string path)
		{
			object n = GetProvider().ExecuteScalar(
				"SELECT COUNT(*) FROM USERRIGHT WHERE EMPLOYEEID = @p0 AND (PATH = @p1 OR @p1 LIKE PATH || '/%')",
				UserInfo.EmployeeID, path);
			return Converter.CastToInt(n) > 0;
		}

		/// <summary>True only when both the type right and the status right are held.</summary>
		public bool HaveAccRight(string typePath, string statusPath)
		{
			return HasRight(typePath) && HasRight(statusPath);
		}

		/// <summary>The access item defined for the path; the result fails when none is defined.</summary>
		public int GetAccessId(string[] accessPath, out Result result)
		{
			object id = GetProvider().ExecuteScalar("SELECT ACCESSID FROM ACCESSITEM WHERE PATH = @p0", string.Join("/", accessPath));
			if (id == null || id is DBNull)
			{
				result = new Result(7001, ResultSeverity.Error, "No access item " + string.Join("/", accessPath));
				return 0;
			}
			result = Result.Success;
			return Converter.CastToInt(id);
		}

		public Result GetAccPath(int accessId, ref string accessPath)
		{
			object path = GetProvider().ExecuteScalar("SELECT PATH FROM ACCESSITEM WHERE ACCESSID = @p0", accessId);
			if (path == null || path is DBNull) return new Result(7002, ResultSeverity.Error, "No access item " + accessId);
			accessPath = path.ToString();
			return Result.Success;
		}

		/// <summary>The licence stand-in refuses every licence.</summary>
		public bool HasPurchasedServerLicense(string licenseName)
		{
			return false;
		}
	}
}
