// Stand-in for the maker's framework, written from its callers in the Use inspections module.
// Result: the outcome of every framework and business call; severities order how results combine.
using System;

namespace Welririx.Core
{
	public enum ResultSeverity
	{
		Success = 0,
		Information = 1,
		NoDataFound = 2,
		Warning = 3,
		Exclamation = 4,
		Error = 5,
		Critical = 6
	}

	[Serializable]
	public class Result
	{
		public long Code { get; private set; }
		public ResultSeverity Severity { get; private set; }
		public string Description { get; private set; }
		public object Source { get; private set; }

		public Result(long code, ResultSeverity severity, string description)
		{
			Code = code;
			Severity = severity;
			Description = description ?? "";
		}

		public Result(object source, long code, ResultSeverity severity, string description)
			: this(code, severity, description)
		{
			Source = source;
		}

		public static Result Success
		{
			get { return new Result(0, ResultSeverity.Success, ""); }
		}

		public static Result NoDataFound
		{
			get { return new Result(1, ResultSeverity.NoDataFound, "No data found"); }
		}

		/// <summary>Anything below Error succeeds; NoDataFound is a success that found nothing.</summary>
		public bool IsSuccess
		{
			get { return Severity < ResultSeverity.Error; }
		}

		public bool IsNoDataFound
		{
			get { return Severity == ResultSeverity.NoDataFound; }
		}

		public bool HasFailed
		{
			get { return !IsSuccess; }
		}

		/// <summary>Combines two results: the more severe one is kept, the later one on a tie.</summary>
		public static Result operator +(Result a, Result b)
		{
			if (a == null) return b;
			if (b == null) return a;
			return b.Severity >= a.Severity ? b : a;
		}

		public override string ToString()
		{
			return Severity + " " + Code + ": " + Description;
		}
	}
}
