// Stand-in for the maker's framework, written from its callers in the Use inspections module.
// Converter and NullDefault: loose conversions and the "no value" defaults the module compares with.
using System;
using System.Globalization;

namespace Welririx.Core
{
	public static class NullDefault
	{
		public const string StringDefault = "";
		public static readonly DateTime DateTimeDefault = DateTime.MinValue;
		public const int IntDefault = 0;
	}

	public static class Converter
	{
		public static string CastToString(object value)
		{
			if (value == null || value is DBNull) return NullDefault.StringDefault;
			if (value is DateTime)
			{
				DateTime dt = (DateTime)value;
				return dt == NullDefault.DateTimeDefault ? "" : dt.ToString(dt.TimeOfDay == TimeSpan.Zero ? "yyyy-MM-dd" : "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
			}
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		public static int CastToInt(object value)
		{
			if (value == null || value is DBNull) return NullDefault.IntDefault;
			if (value is int) return (int)value;
			if (value is Enum) return Convert.ToInt32(value);
			int result;
			string text = Convert.ToString(value, CultureInfo.InvariantCulture).Trim();
			if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out result)) return result;
			double d;
			if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return (int)d;
			return NullDefault.IntDefault;
		}

		public static bool CastToBool(object value)
		{
			if (value == null || value is DBNull) return false;
			if (value is bool) return (bool)value;
			string text = Convert.ToString(value, CultureInfo.InvariantCulture).Trim().ToUpperInvariant();
			return text == "Y" || text == "TRUE" || text == "1" || text == "ON";
		}

		public static DateTime CastToDateTime(object value)
		{
			if (value == null || value is DBNull) return NullDefault.DateTimeDefault;
			if (value is DateTime) return (DateTime)value;
			DateTime result;
			string text = Convert.ToString(value, CultureInfo.InvariantCulture).Trim();
			if (DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out result)) return result;
			return NullDefault.DateTimeDefault;
		}

		public static double CastToDouble(object value)
		{
			if (value == null || value is DBNull) return 0;
			double result;
			double.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out result);
			return result;
		}
	}
}
