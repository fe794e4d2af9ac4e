/*
 * Records an inspection made for a use application and what came of it. RecordInspectionResult
 * fills in a missing result date and saves the row through Update, which first derives the
 * scheduled and assigned flags. When a compliance status code is given, it then writes that status
 * onto the inspection's violations that are open or have no status. When the result asks for
 * another visit and a re-inspection with a date is given, it builds a new inspection and passes it
 * to the use application's AddInspection. The five-argument overload first copies a result from
 * another inspection, and drops the re-inspection when the type's schedule condition refuses it.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Resources;

namespace Welririx.CDR.Use
{
	/// <summary>
	/// What a result code makes of an inspection.
	/// </summary>
	public enum UseInspectionResultAction
	{
		/// <summary>
		/// Read from a result code's RESULTACTION column. Only Reschedule and Reinspect make
		/// AsksForReInspection true on their own; any other action needs a partial inspection whose
		/// result checks for partial.
		/// </summary>
		None = 0,
		Pass = 1,
		Comply = 2,
		Fail = 3,
		Reschedule = 4,
		Reinspect = 5,
		ReInspectionIsRequired = 6
	}

	/// <summary>
	/// The no-argument and five-argument RecordInspectionResult overloads both end in the
	/// two-argument one, so saving, compliance and re-inspection logic live in one place.
	/// </summary>
	public interface IInspection : IBusinessObject
	{
		int InspectionKey { get; set; }
		IUseApplication UseApplication { get; }
		IInspectionType InspectionType { get; }
		int InspectionTypeNumber { get; set; }
		IInspectionResult InspectionResult { get; }
		IEmployee AssignedTo { get; set; }
		IEmployee InspectedBy { get; }
		IEmployee ResultBy { get; }
		DateTime ScheduledDateTime { get; set; }
		DateTime CallDateTime { get; set; }
		DateTime ResultDateTime { get; set; }
		string TimePreference { get; set; }
		string Comments { get; set; }
		double Hours { get; set; }
		string Location { get; set; }
		int SameTripInspectionNumber { get; set; }
		bool IsScheduled { get; set; }
		bool IsAssigned { get; set; }
		bool IsPartial { get; set; }
		IInspectionCodeViolationCollection InspectionCodeViolations { get; }
		IInspectionDetailCollection InspectionDetails { get; }
		Result CheckScheduleCondition();
		int GetOpenCodeViolationCount();
		Result RecordInspectionResult();
		Result RecordInspectionResult(IInspection reInspection, IInspectionCodeViolation complianceInfo);
		Result RecordInspectionResult(IInspection result, IInspectionCodeViolation complianceInfo, IInspection reInspection, bool useDefault, bool closeStatus);
	}

	/// <summary>
	/// A use inspection (table USEINSP). No result is a result code of a single space.
	/// </summary>
	[Table("USEINSP")]
	public class Inspection : BusinessObject, IInspection
	{
		/// <summary>
		/// GetOpenCodeViolationCount returns 0 without querying while HasKey rejects this key, as
		/// on an inspection not yet stored.
		/// </summary>
		[Column("APUSEINSPKEY", Key = true, Identity = true)]
		public int InspectionKey { get { return Get<int>(); } set { Set(value); } }

		[Column("APUSEKEY")]
		public IUseApplication UseApplication { get { return Ref<IUseApplication>(); } }

		[Column("INSPTYPEKEY")]
		public IInspectionType InspectionType { get { return Ref<IInspectionType>(); } }

		/// <summary>
		/// AddInspection sets this to one more than the rows already stored for the same
		/// application and type. With two such rows, the new inspection gets 3.
		/// </summary>
		[Column("TYPENO")]
		public int InspectionTypeNumber { get { return Get<int>(); } set { Set(value); } }

		/// <summary>
		/// There is no setter, so the five-argument RecordInspectionResult changes the referenced
		/// result's Code in place.
		/// </summary>
		[Column("RESULT")]
		public IInspectionResult InspectionResult { get { return Ref<IInspectionResult>(); } }

		/// <summary>
		/// Update and AddInspection read only EmployeeID from this reference to decide IsAssigned.
		/// </summary>
		[Column("ASSIGNEDTO")]
		public IEmployee AssignedTo { get { return Ref<IEmployee>(); } set { SetRef(value); } }

		[Column("INSPECTEDBY")]
		public IEmployee InspectedBy { get { return Ref<IEmployee>(); } }

		[Column("RESULTBY")]
		public IEmployee ResultBy { get { return Ref<IEmployee>(); } }

		/// <summary>
		/// NullDefault.DateTimeDefault stands for no date: it makes IsScheduled false and stops a
		/// re-inspection from being created.
		/// </summary>
		[Column("SCHEDDTTM")]
		public DateTime ScheduledDateTime { get { return Get<DateTime>(); } set { Set(value); } }

		[Column("CALLDTTM")]
		public DateTime CallDateTime { get { return Get<DateTime>(); } set { Set(value); } }

		[Column("RESULTDTTM")]
		public DateTime ResultDateTime { get { return Get<DateTime>(); } set { Set(value); } }

		[Column("TIMEPREF")]
		public string TimePreference { get { return Get<string>(); } set { Set(value); } }

		[Column("COMMENTS")]
		public string Comments { get { return Get<string>(); } set { Set(value); } }

		[Column("HOURS")]
		public double Hours { get { return Get<double>(); } set { Set(value); } }

		[Column("LOC")]
		public string Location { get { return Get<string>(); } set { Set(value); } }

		[Column("SAMETRIPNO")]
		public int SameTripInspectionNumber { get { return Get<int>(); } set { Set(value); } }

		/// <summary>
		/// Update and AddInspection overwrite this and IsAssigned from the date and assignee, so a
		/// value set directly does not survive a save.
		/// </summary>
		[Column("ISSCHEDULED")]
		public bool IsScheduled { get { return Get<bool>(); } set { Set(value); } }

		[Column("ISASSIGNED")]
		public bool IsAssigned { get { return Get<bool>(); } set { Set(value); } }

		/// <summary>
		/// Together with the result's CheckForPartial, a true value here asks for a re-inspection
		/// even when the result action does not.
		/// </summary>
		[Column("ISPARTIAL")]
		public bool IsPartial { get { return Get<bool>(); } set { Set(value); } }

		/// <summary>
		/// Both child collections are joined on this inspection's key column.
		/// </summary>
		[Column("APUSEINSPKEY")]
		public IInspectionCodeViolationCollection InspectionCodeViolations { get { return Children<IInspectionCodeViolationCollection>(); } }

		[Column("APUSEINSPKEY")]
		public IInspectionDetailCollection InspectionDetails { get { return Children<IInspectionDetailCollection>(); } }

		/// <summary>
		/// Saves the inspection; the scheduled and assigned flags follow the date and the assignee.
		/// </summary>
		public override Result Update()
		{
			// Example: a date still equal to DateTimeDefault gives false.
			IsScheduled = ScheduledDateTime != NullDefault.DateTimeDefault;
			// An ID of only spaces trims to length 0, which counts as unassigned.
			IsAssigned = AssignedTo.EmployeeID.Trim().Length > 0;
			// The flags are set before the base save so that the stored row carries them.
			return base.Update();
		}

		/// <summary>
		/// Result code of CheckScheduleCondition when the formula refuses the schedule.
		/// </summary>
		private const long m_ScheduleConditionNotMet = 4192004;

		/// <summary>
		/// Runs the inspection type's schedule condition formula; a reply of false refuses the schedule.
		/// </summary>
		public Result CheckScheduleCondition()
		{
			// This inspection is passed as the one to be scheduled. The five-argument overload
			// instead passes the proposed re-inspection.
			return CheckScheduleCondition(this);
		}

		/// <summary>
		/// The schedule condition of this inspection's type for the inspection to be scheduled.
		/// </summary>
		private Result CheckScheduleCondition(IInspection scheduled)
		{
			int handler = InspectionType.ScheduleConditionFormula.HandlerKey;
			// A handler key of 1 or less runs no formula and succeeds.
			if (handler <= 1)
			{
				return Result.Success;
			}
			object reply;
			// The formula receives the use application and the inspection to be scheduled, and its
			// answer comes back in reply.
			Result r = ServerApplication.InvokeSpecificEvent(handler, UserInfo, out reply, UseApplication, scheduled);
			// Only a successful call answering boolean false refuses. True, a non-boolean answer
			// or a failed call returns r unchanged, a failure included.
			if (r.IsSuccess && reply is bool && !(bool)reply)
			{
				// The five-argument overload compares against this code, so a change to the code
				// must keep the two in step.
				return new Result(m_ScheduleConditionNotMet, ResultSeverity.Error, "The inspection type's schedule condition is not met");
			}
			return r;
		}

		/// <summary>
		/// The inspection's code violations whose status is an open one, or not given yet.
		/// </summary>
		public int GetOpenCodeViolationCount()
		{
			if (!HasKey(InspectionKey))
			{
				return 0;
			}
			// A separate collection is loaded by query, so the count does not depend on what the
			// InspectionCodeViolations children hold.
			IInspectionCodeViolationCollection violations = ServerApplication.NewComponent<IInspectionCodeViolationCollection>(UserInfo);
			DBOperativeCollection ops = new DBOperativeCollection();
			ops.Add(new IDOperativeByCommonID("CDR.Use", "InspectionCodeViolation.Inspection", ComparisonOperator.Equal, InspectionKey));
			DBOperativeCollection open = new DBOperativeCollection();
			open.Add(new IDOperativeByCommonID("CDR.Use", "InspectionCodeViolation.ViolationStatus.IsOpen", ComparisonOperator.Equal, true));
			// A status code of a single space marks a violation with no status yet, which is
			// counted as open.
			open.Add(new IDOperativeByCommonID("CDR.Use", "InspectionCodeViolation.ViolationStatus", ComparisonOperator.Equal, " "));
			// The nest joins its two conditions with Or and joins the nest to the inspection
			// condition with And: inspection matches AND (status open OR status blank).
			ops.Add(new IDOpNestCollection(open, Concatinator.Or, Concatinator.And));
			violations.Load(ops);
			return violations.Count;
		}

		public Result RecordInspectionResult()
		{
			// With no re-inspection and no compliance, this only dates and saves the result.
			return RecordInspectionResult(null, null);
		}

		/// <summary>
		/// Saves the result; then the compliance status goes on every open code violation, and a
		/// re-inspection with a scheduled date is created as a new inspection of the same type when
		/// the result asks for one.
		/// </summary>
		public Result RecordInspectionResult(IInspection reInspection, IInspectionCodeViolation complianceInfo)
		{
			// A date already present, such as one copied by the group overload, is kept.
			if (ResultDateTime == NullDefault.DateTimeDefault)
			{
				ResultDateTime = ServerApplication.GetDateNow();
			}
			// A failed save returns before any violation is touched or any re-inspection created.
			Result r = Update();
			if (!r.IsSuccess)
			{
				return r;
			}
			if (complianceInfo != null && complianceInfo.ViolationStatus.Code.Trim().Length > 0)
			{
				// The results are combined with +=, so a failed violation save shows in r and
				// blocks the re-inspection step below.
				r += ApplyCompliance(complianceInfo);
			}
			// All four conditions are needed. Example: action Fail on a non-partial inspection
			// creates nothing, even with a dated re-inspection.
			if (r.IsSuccess && reInspection != null && reInspection.ScheduledDateTime != NullDefault.DateTimeDefault && AsksForReInspection())
			{
				r += ScheduleReInspection(reInspection);
			}
			return r;
		}

		/// <summary>
		/// The result's action asks for a re-inspection, or the inspection is partial and its result
		/// checks for partial.
		/// </summary>
		private bool AsksForReInspection()
		{
			UseInspectionResultAction action = InspectionResult.ResultAction;
			return action == UseInspectionResultAction.Reschedule || action == UseInspectionResultAction.Reinspect || (IsPartial && InspectionResult.CheckForPartial);
		}

		/// <summary>
		/// Records the result that another inspection holds (one result for a group); no
		/// re-inspection when this inspection's type's schedule condition refuses it.
		/// </summary>
		public Result RecordInspectionResult(IInspection result, IInspectionCodeViolation complianceInfo, IInspection reInspection, bool useDefault, bool closeStatus)
		{
			// The source's result, inspector, date, partial flag and trip number overwrite this
			// inspection's own.
			InspectionResult.Code = result.InspectionResult.Code;
			InspectedBy.EmployeeID = result.InspectedBy.EmployeeID;
			ResultDateTime = result.ResultDateTime;
			IsPartial = result.IsPartial;
			SameTripInspectionNumber = result.SameTripInspectionNumber;
			// A blank source comment leaves this inspection's comments unchanged.
			if (result.Comments.Trim().Length > 0)
			{
				Comments = result.Comments;
			}
			// Only the not-met code drops the re-inspection. Any other failure of the formula call
			// still lets the re-inspection go ahead.
			if (reInspection != null && reInspection.ScheduledDateTime != NullDefault.DateTimeDefault && CheckScheduleCondition(reInspection).Code == m_ScheduleConditionNotMet)
			{
				reInspection = null;
			}
			return RecordInspectionResult(reInspection, complianceInfo);
		}

		/// <summary>
		/// Updates every violation that is open or has no status, skips closed ones, and returns
		/// all the saves combined.
		/// </summary>
		private Result ApplyCompliance(IInspectionCodeViolation complianceInfo)
		{
			Result r = Result.Success;
			// Every updated violation gets the same date: the one given, or the current date when
			// none is given.
			DateTime when = complianceInfo.StatusDateTime == NullDefault.DateTimeDefault ? ServerApplication.GetDateNow() : complianceInfo.StatusDateTime;
			foreach (IInspectionCodeViolation violation in InspectionCodeViolations)
			{
				// Example: a status "C" that is not open is skipped. A blank code is updated even
				// when IsOpen reads false.
				if (!violation.ViolationStatus.IsOpen && violation.ViolationStatus.Code.Trim().Length > 0)
				{
					continue;
				}
				violation.ViolationStatus.Code = complianceInfo.ViolationStatus.Code;
				violation.StatusDateTime = when;
				// Blank compliance comments keep each violation's own comments.
				if (complianceInfo.Comments.Trim().Length > 0)
				{
					violation.Comments = complianceInfo.Comments;
				}
				// A failed save does not stop the loop, so the later violations are still saved.
				r += violation.Update();
			}
			return r;
		}

		/// <summary>
		/// The application, type and location come from this inspection, while the date, call time,
		/// preference, comments and assignee come from the reInspection argument. AddInspection
		/// then checks the type, numbers it and inserts it.
		/// </summary>
		private Result ScheduleReInspection(IInspection reInspection)
		{
			IInspection next = ServerApplication.NewComponent<IInspection>(UserInfo);
			next.UseApplication.UseApplicationKey = UseApplication.UseApplicationKey;
			next.InspectionType.InspectionTypeKey = InspectionType.InspectionTypeKey;
			next.ScheduledDateTime = reInspection.ScheduledDateTime;
			next.CallDateTime = reInspection.CallDateTime;
			next.TimePreference = reInspection.TimePreference;
			next.Comments = reInspection.Comments;
			next.Location = Location;
			next.AssignedTo.EmployeeID = reInspection.AssignedTo.EmployeeID;
			return UseApplication.AddInspection(next);
		}
	}

	public interface IInspectionCollection : IBusinessObjectCollection<IInspection>
	{
	}

	public class InspectionCollection : BusinessObjectCollection<IInspection>, IInspectionCollection
	{
	}
}
