// Stand-in for the maker's framework, written from its callers in the Use inspections module.
// Binding paths: "Inspection.InspectionResult.Code" is the component "Inspection" of the applet's
// component list, then its properties.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Web.UI;
using Welririx.Core;

namespace Welririx.UI.Web
{
	public static class BindingPath
	{
		private static PropertyInfo Property(object target, string name)
		{
			if (target == null) return null;
			PropertyInfo p = target.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
			if (p != null) return p;
			foreach (Type i in target.GetType().GetInterfaces())
			{
				p = i.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
				if (p != null) return p;
			}
			return null;
		}

		/// <summary>The value at the path from an object (the first part is already the object's own property).</summary>
		public static object GetFrom(object target, string[] parts, int start)
		{
			for (int i = start; i < parts.Length && target != null; i++)
			{
				PropertyInfo p = Property(target, parts[i]);
				if (p == null) return null;
				target = p.GetValue(target, null);
			}
			return target;
		}

		/// <summary>The value at the path; "A|B" names alternatives, the first whose component the list holds.</summary>
		public static object GetValue(ComponentList list, string path)
		{
			if (list == null || string.IsNullOrEmpty(path)) return null;
			if (path.IndexOf('|') >= 0)
			{
				foreach (string alternative in path.Split('|'))
					if (list.GetByID(alternative.Split('.')[0]) != null) return GetValue(list, alternative);
				return null;
			}
			string[] parts = path.Split('.');
			return GetFrom(list.GetByID(parts[0]), parts, 1);
		}

		public static bool SetOn(object target, string[] parts, int start, object value)
		{
			object owner = GetFrom(target, parts, start, parts.Length - 1);
			PropertyInfo p = Property(owner, parts[parts.Length - 1]);
			if (p == null || !p.CanWrite) return false;
			p.SetValue(owner, ConvertTo(value, p.PropertyType), null);
			return true;
		}

		private static object GetFrom(object target, string[] parts, int start, int end)
		{
			for (int i = start; i < end && target != null; i++)
			{
				PropertyInfo p = Property(target, parts[i]);
				if (p == null) return null;
				target = p.GetValue(target, null);
			}
			return target;
		}

		public static bool SetValue(ComponentList list, string path, object value)
		{
			if (list == null || string.IsNullOrEmpty(path)) return false;
			string[] parts = path.Split('.');
			if (parts.Length < 2) return false;
			return SetOn(list.GetByID(parts[0]), parts, 1, value);
		}

		public static object ConvertTo(object value, Type type)
		{
			if (value != null && type.IsInstanceOfType(value)) return value;
			if (type == typeof(string)) return Converter.CastToString(value);
			if (type == typeof(int)) return Converter.CastToInt(value);
			if (type == typeof(bool)) return Converter.CastToBool(value);
			if (type == typeof(DateTime)) return Converter.CastToDateTime(value);
			if (type == typeof(double)) return Converter.CastToDouble(value);
			if (type == typeof(decimal)) return (decimal)Converter.CastToDouble(value);
			if (type.IsEnum)
			{
				string text = Converter.CastToString(value);
				int n;
				if (int.TryParse(text, out n)) return Enum.ToObject(type, n);
				return text.Length == 0 ? Activator.CreateInstance(type) : Enum.Parse(type, text, true);
			}
			return value;
		}

		/// <summary>Every control of the type under the root.</summary>
		public static IEnumerable<T> All<T>(Control root) where T : class
		{
			foreach (Control c in root.Controls)
			{
				T t = c as T;
				if (t != null) yield return t;
				foreach (T inner in All<T>(c)) yield return inner;
			}
		}
	}
}
