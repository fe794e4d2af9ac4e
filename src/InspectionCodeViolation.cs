/*
 * Maps violation statuses, violation kinds and the violations recorded on an inspection, plus a
 * collection that saves its violations in turn. A violation refers to its status by code. That
 * status's IsOpen flag, or a blank code, decides whether Inspection's compliance step updates the
 * violation and whether its open count includes it.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.CDR.Use
{
	public interface ICodeViolationStatus : IBusinessObject
	{
		string Code { get; set; }
		string Description { get; set; }
		bool IsOpen { get; set; }
	}

	/// <summary>
	/// Status of a code violation (table CVSTATUS); an open one still needs compliance.
	/// </summary>
	[Table("CVSTATUS")]
	public class CodeViolationStatus : BusinessObject, ICodeViolationStatus
	{
		/// <summary>
		/// Violations hold this code in their STATUS column, and a single space there means no
		/// status has been given.
		/// </summary>
		[Column("CODE", Key = true)]
		public string Code { get { return Get<string>(); } set { Set(value); } }

		[Column("DESCRIPTION")]
		public string Description { get { return Get<string>(); } set { Set(value); } }

		/// <summary>
		/// Violations with an open status get compliance written on them and are counted by
		/// GetOpenCodeViolationCount.
		/// </summary>
		[Column("ISOPEN")]
		public bool IsOpen { get { return Get<bool>(); } set { Set(value); } }
	}

	public interface ICodeViolationType : IBusinessObject
	{
		int CodeViolationTypeKey { get; set; }
		string Code { get; set; }
		string GroupName { get; set; }
		string Description { get; set; }
		string ViolationText { get; set; }
		DateTime EffectiveDate { get; set; }
		DateTime ExpireDate { get; set; }
	}

	/// <summary>
	/// A kind of code violation (table CVTYPE).
	/// </summary>
	[Table("CVTYPE")]
	public class CodeViolationType : BusinessObject, ICodeViolationType
	{
		[Column("CVTYPEKEY", Key = true, Identity = true)]
		public int CodeViolationTypeKey { get { return Get<int>(); } set { Set(value); } }

		[Column("CODE")]
		public string Code { get { return Get<string>(); } set { Set(value); } }

		[Column("GROUPNAME")]
		public string GroupName { get { return Get<string>(); } set { Set(value); } }

		[Column("DESCRIPTION")]
		public string Description { get { return Get<string>(); } set { Set(value); } }

		[Column("VIOLTEXT")]
		public string ViolationText { get { return Get<string>(); } set { Set(value); } }

		[Column("EFFDT")]
		public DateTime EffectiveDate { get { return Get<DateTime>(); } set { Set(value); } }

		[Column("EXPDT")]
		public DateTime ExpireDate { get { return Get<DateTime>(); } set { Set(value); } }
	}

	public interface IInspectionCodeViolation : IBusinessObject
	{
		int InspectionCodeViolationKey { get; set; }
		IInspection Inspection { get; }
		ICodeViolationType CodeViolationType { get; }
		ICodeViolationStatus ViolationStatus { get; }
		DateTime StatusDateTime { get; set; }
		DateTime ViolatedDateTime { get; set; }
		string Location { get; set; }
		string Comments { get; set; }
	}

	/// <summary>
	/// A code violation recorded on an inspection (table USEINSPCV).
	/// </summary>
	[Table("USEINSPCV")]
	public class InspectionCodeViolation : BusinessObject, IInspectionCodeViolation
	{
		[Column("APUSEINSPCVKEY", Key = true, Identity = true)]
		public int InspectionCodeViolationKey { get { return Get<int>(); } set { Set(value); } }

		[Column("APUSEINSPKEY")]
		public IInspection Inspection { get { return Ref<IInspection>(); } }

		[Column("CVTYPEKEY")]
		public ICodeViolationType CodeViolationType { get { return Ref<ICodeViolationType>(); } }

		/// <summary>
		/// Read-only reference, so ApplyCompliance sets a new status by changing this object's
		/// Code.
		/// </summary>
		[Column("STATUS")]
		public ICodeViolationStatus ViolationStatus { get { return Ref<ICodeViolationStatus>(); } }

		/// <summary>
		/// ApplyCompliance sets this on each violation it updates. In the compliance info passed to
		/// it, DateTimeDefault means use the current date.
		/// </summary>
		[Column("STATUSDTTM")]
		public DateTime StatusDateTime { get { return Get<DateTime>(); } set { Set(value); } }

		[Column("VIOLATEDDTTM")]
		public DateTime ViolatedDateTime { get { return Get<DateTime>(); } set { Set(value); } }

		[Column("LOC")]
		public string Location { get { return Get<string>(); } set { Set(value); } }

		/// <summary>
		/// Compliance comments replace these only when they are not blank.
		/// </summary>
		[Column("COMMENTS")]
		public string Comments { get { return Get<string>(); } set { Set(value); } }
	}

	public interface IInspectionCodeViolationCollection : IBusinessObjectCollection<IInspectionCodeViolation>
	{
		int Inspection { get; set; }
		Result ManageBulkUpdateCodeViolation();
	}

	/// <summary>
	/// Collection whose Inspection key is the filter column mapped to APUSEINSPKEY.
	/// </summary>
	public class InspectionCodeViolationCollection : BusinessObjectCollection<IInspectionCodeViolation>, IInspectionCodeViolationCollection
	{
		/// <summary>
		/// Key of the inspection whose violations Load reads.
		/// </summary>
		[Column("APUSEINSPKEY")]
		public int Inspection { get; set; }

		/// <summary>
		/// Saves every violation of the collection, stopping at the first that fails.
		/// </summary>
		public Result ManageBulkUpdateCodeViolation()
		{
			// An empty collection returns this success.
			Result r = Result.Success;
			foreach (IInspectionCodeViolation violation in this)
			{
				// Violations after a failing one are never saved and keep their changes in memory,
				// and the returned result carries the failure.
				r += violation.Update();
				if (!r.IsSuccess)
				{
					break;
				}
			}
			return r;
		}
	}
}
