// Stand-in for the maker's framework, written from its callers in the Use inspections module.
// ServerApplication: creates components by moniker, gives the dates, the schema loader, formula
// handlers and the module's local strings.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Reflection;
using Welririx.Core.Data;

namespace Welririx.Core
{
	/// <summary>Every component knows the user it works for.</summary>
	public interface IComponent
	{
		UserInfo UserInfo { get; set; }
	}

	/// <summary>The user's data: who they are and where their data lives.</summary>
	[Serializable]
	public class UserInfo
	{
		public string EmployeeID { get; set; }
		public DataProvider UsersDefaultProvider { get; set; }
	}

	/// <summary>A formula handler that a row of the formula handler table names by class.</summary>
	public interface IFormulaHandler
	{
		Result Evaluate(UserInfo user, object[] args, out object result);
	}

	public static class ServerApplication
	{
		private static readonly Dictionary<string, Type> m_Types = new Dictionary<string, Type>();

		public static Type FindType(string fullName)
		{
			lock (m_Types)
			{
				Type found;
				if (m_Types.TryGetValue(fullName, out found)) return found;
				foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
				{
					Type t = asm.GetType(fullName, false);
					if (t != null)
					{
						found = t;
						break;
					}
				}
				if (found != null) m_Types[fullName] = found;
				return found;
			}
		}

		/// <summary>The class behind an interface: the same name without its leading I, in its namespace.</summary>
		public static Type ImplementationOf(Type type)
		{
			if (!type.IsInterface) return type;
			return FindType(type.Namespace + "." + type.Name.Substring(1));
		}

		public static UserInfo UserInfoOf(object user)
		{
			if (user is UserInfo) return (UserInfo)user;
			if (user is IComponent) return ((IComponent)user).UserInfo;
			return new UserInfo { UsersDefaultProvider = DataProvider.Default };
		}

		public static object NewComponent(string moniker, object context, object user)
		{
			Type type = FindType(moniker);
			return type == null ? null : NewComponent(type, user);
		}

		public static object NewComponent(Type type, object user)
		{
			type = ImplementationOf(type);
			if (type == null) return null;
			object component = Activator.CreateInstance(type);
			IComponent comp = component as IComponent;
			if (comp != null) comp.UserInfo = UserInfoOf(user);
			return component;
		}

		public static T NewComponent<T>(object user)
		{
			return (T)NewComponent(typeof(T), user);
		}

		public static DateTime GetDateToday()
		{
			return DateTime.Today;
		}

		public static DateTime GetDateNow()
		{
			return DateTime.Now;
		}

		public static SchemaLoader GetSchemaLoader(DataProvider provider)
		{
			return new SchemaLoader(provider);
		}

		/// <summary>Runs the formula handler that the handler table names under this key.</summary>
		public static Result InvokeSpecificEvent(int handlerKey, UserInfo user, out object result, params object[] args)
		{
			result = null;
			DataProvider provider = (user != null && user.UsersDefaultProvider != null) ? user.UsersDefaultProvider : DataProvider.Default;
			object className = provider.ExecuteScalar("SELECT CLASSNAME FROM FORMULAHANDLER WHERE HANDLERKEY = @p0", handlerKey);
			if (className == null || className is DBNull) return Result.NoDataFound;
			Type type = FindType(className.ToString());
			IFormulaHandler handler = type == null ? null : Activator.CreateInstance(type) as IFormulaHandler;
			if (handler == null) return new Result(3001, ResultSeverity.Error, "Formula handler " + className + " cannot be created");
			return handler.Evaluate(user, args, out result);
		}

		/// <summary>The module's strings: one plain file of "ID=text" lines.</summary>
		public static class Strings
		{
			private static Dictionary<string, string> m_Strings;
			private static string m_Path;

			public static string FilePath
			{
				get
				{
					if (m_Path == null)
					{
						m_Path = ConfigurationManager.AppSettings["Welririx.Strings"];
						if (string.IsNullOrEmpty(m_Path)) m_Path = "Strings.txt";
						if (!Path.IsPathRooted(m_Path)) m_Path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, m_Path);
					}
					return m_Path;
				}
				set
				{
					m_Path = value;
					m_Strings = null;
				}
			}

			private static Dictionary<string, string> Load()
			{
				Dictionary<string, string> strings = m_Strings;
				if (strings != null) return strings;
				strings = new Dictionary<string, string>();
				if (File.Exists(FilePath))
				{
					foreach (string line in File.ReadAllLines(FilePath))
					{
						int eq = line.IndexOf('=');
						if (eq > 0 && !line.StartsWith("#")) strings[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
					}
				}
				m_Strings = strings;
				return strings;
			}

			public static Result LoadLocalString(ref string text, object source, string id)
			{
				string found;
				if (id != null && Load().TryGetValue(id, out found))
				{
					text = found;
					return Result.Success;
				}
				return Result.NoDataFound;
			}
		}
	}
}
