using System;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Property;
using Welririx.Resources;

namespace Welririx.CDR.Use
{
	/// <summary>
	/// Kinds of use application an inspection is created from.
	/// </summary>
	public enum UseApplicationType
	{
		Regular = 0
	}

	public interface IApplicationType : IBusinessObject
	{
		int ApplicationTypeKey { get; set; }
		string ApplicationType { get; set; }
		string Description { get; set; }
	}

	/// <summary>
	/// Type of use application (table USEAPPLTYPE); inspection types belong to one.
	/// </summary>
	[Table("USEAPPLTYPE")]
	public class ApplicationType : BusinessObject, IApplicationType
	{
		[Column("APTYPEKEY", Key = true, Identity = true)]
		public int ApplicationTypeKey { get { return Get<int>(); } set { Set(value); } }

		[Column("APTYPE", Id = true)]
		string IApplicationType.ApplicationType { get { return Get<string>("ApplicationType"); } set { Set(value, "ApplicationType"); } }

		[Column("DESCRIPTION")]
		public string Description { get { return Get<string>(); } set { Set(value); } }
	}

	public interface IUseApplicationStatus : IBusinessObject
	{
		string Code { get; set; }
		string Description { get; set; }
		IUseApplicationStatus NextStatus { get; }
	}

	/// <summary>
	/// Status of a use application (table USEAPPLSTATUS), with the status it moves on to.
	/// </summary>
	[Table("USEAPPLSTATUS")]
	public class UseApplicationStatus : BusinessObject, IUseApplicationStatus
	{
		[Column("CODE", Key = true)]
		public string Code { get { return Get<string>(); } set { Set(value); } }

		[Column("DESCRIPTION")]
		public string Description { get { return Get<string>(); } set { Set(value); } }

		[Column("NEXTSTATUS")]
		public IUseApplicationStatus NextStatus { get { return Ref<IUseApplicationStatus>(); } }
	}

	public interface IUseApplication : IBusinessObject
	{
		int UseApplicationKey { get; set; }
		string ApplicationNumber { get; set; }
		IApplicationType ApplicationType { get; }
		IUseApplicationStatus UseApplicationStatus { get; }
		IAddress Address { get; }
		DateTime ExpireDateTime { get; set; }
		string Description { get; set; }
		IApplicationDetailCollection ApplicationDetails { get; }
		Result AddInspection(IInspection inspection);
		Result DeleteInspection(IInspection inspection);
		Result ProcessNextState();
		Result GetAssignedInspector(IInspection inspection, ref IEmployee inspector);
	}

	/// <summary>
	/// Use application (table USEAPPL): the inspections are added to and deleted from it.
	/// </summary>
	[Table("USEAPPL")]
	public class UseApplication : BusinessObject, IUseApplication
	{
		/// <summary>
		/// Result code of AddInspection for an inspection type the application's type does not have.
		/// </summary>
		public const long m_InvalidInspectionType = 4192003;

		[Column("APUSEKEY", Key = true, Identity = true)]
		public int UseApplicationKey { get { return Get<int>(); } set { Set(value); } }

		[Column("APNO", Id = true)]
		public string ApplicationNumber { get { return Get<string>(); } set { Set(value); } }

		[Column("APTYPEKEY")]
		public IApplicationType ApplicationType { get { return Ref<IApplicationType>(); } }

		[Column("USEAPPLSTATUS")]
		public IUseApplicationStatus UseApplicationStatus { get { return Ref<IUseApplicationStatus>(); } }

		[Column("ADDRKEY")]
		public IAddress Address { get { return Ref<IAddress>(); } }

		[Column("EXPIREDTTM")]
		public DateTime ExpireDateTime { get { return Get<DateTime>(); } set { Set(value); } }

		[Column("DESCRIPTION")]
		public string Description { get { return Get<string>(); } set { Set(value); } }

		[Column("APUSEKEY")]
		public IApplicationDetailCollection ApplicationDetails { get { return Children<IApplicationDetailCollection>(); } }

		/// <summary>
		/// Stores a new inspection against this application. The inspection type must be one of the
		/// application type's; it is found by key, or by code when only the code was entered.
		/// </summary>
		public Result AddInspection(IInspection inspection)
		{
			if (!HasKey(UseApplicationKey))
			{
				Result loaded = LoadByID();
				if (!loaded.IsSuccess || loaded.IsNoDataFound) return new Result(4192002, ResultSeverity.Error, "Use application " + ApplicationNumber + " was not found");
			}
			IInspectionType type = inspection.InspectionType;
			Result r;
			if (HasKey(type.InspectionTypeKey))
			{
				r = type.LoadByKey();
			}
			else
			{
				string code = type.Code;
				type.Clear();
				type.Code = code;
				type.ApplicationType.ApplicationTypeKey = ApplicationType.ApplicationTypeKey;
				r = type.Code.Trim().Length == 0 ? Result.NoDataFound : type.Load();
			}
			if (!r.IsSuccess || r.IsNoDataFound || type.ApplicationType.ApplicationTypeKey != ApplicationType.ApplicationTypeKey)
			{
				return new Result(m_InvalidInspectionType, ResultSeverity.Error, "The inspection type is not one of the application type's");
			}
			inspection.UseApplication.UseApplicationKey = UseApplicationKey;
			inspection.InspectionTypeNumber = Converter.CastToInt(Provider.ExecuteScalar(
				"SELECT COUNT(*) FROM USEINSP WHERE APUSEKEY = @p0 AND INSPTYPEKEY = @p1", UseApplicationKey, type.InspectionTypeKey)) + 1;
			inspection.IsScheduled = inspection.ScheduledDateTime != NullDefault.DateTimeDefault;
			inspection.IsAssigned = inspection.AssignedTo.EmployeeID.Trim().Length > 0;
			if (inspection.InspectionResult.Code.Trim().Length > 0 && inspection.ResultDateTime == NullDefault.DateTimeDefault)
			{
				inspection.ResultDateTime = ServerApplication.GetDateNow();
			}
			return inspection.Insert();
		}

		/// <summary>
		/// Deletes the inspection; one that still has rows against it fails with the parent-key code.
		/// </summary>
		public Result DeleteInspection(IInspection inspection)
		{
			return inspection.Delete();
		}

		/// <summary>
		/// Moves the application to the status that follows its current one, when one follows.
		/// </summary>
		public Result ProcessNextState()
		{
			if (!HasKey(UseApplicationKey))
			{
				LoadByID();
			}
			string next = UseApplicationStatus.NextStatus.Code;
			if (next.Trim().Length == 0)
			{
				return Result.Success;
			}
			UseApplicationStatus.Code = next;
			return Update();
		}

		/// <summary>
		/// The inspector the inspection is assigned to, when that employee is an inspector: an employee
		/// object of its own, so that assigning it elsewhere leaves the inspection's as it is.
		/// </summary>
		public Result GetAssignedInspector(IInspection inspection, ref IEmployee inspector)
		{
			IEmployee assigned = inspection.AssignedTo;
			if (assigned.EmployeeID.Trim().Length == 0 || !assigned.IsInspector)
			{
				return Result.NoDataFound;
			}
			IEmployee copy = ServerApplication.NewComponent<IEmployee>(UserInfo);
			copy.EmployeeID = assigned.EmployeeID;
			inspector = copy;
			return copy.LoadByKey();
		}
	}

	public interface IApplicationDetailType : IBusinessObject
	{
		int ApplicationDetailTypeKey { get; set; }
		string Description { get; set; }
		IApplicationType ApplicationType { get; }
		IAccessItem AccessItem { get; }
	}

	/// <summary>
	/// Kind of application detail (table USEAPPLDTLTYPE), guarded by its access item.
	/// </summary>
	[Table("USEAPPLDTLTYPE")]
	public class ApplicationDetailType : BusinessObject, IApplicationDetailType
	{
		[Column("APDTLTYPEKEY", Key = true, Identity = true)]
		public int ApplicationDetailTypeKey { get { return Get<int>(); } set { Set(value); } }

		[Column("DESCRIPTION")]
		public string Description { get { return Get<string>(); } set { Set(value); } }

		[Column("APTYPEKEY")]
		public IApplicationType ApplicationType { get { return Ref<IApplicationType>(); } }

		[Column("ACCESSID")]
		public IAccessItem AccessItem { get { return Ref<IAccessItem>(); } }
	}

	public interface IApplicationDetail : IBusinessObject
	{
		int ApplicationDetailKey { get; set; }
		IUseApplication UseApplication { get; }
		IApplicationDetailType ApplicationDetailType { get; }
		string Value { get; set; }
		Result AddApplicationDetail();
	}

	/// <summary>
	/// A detail of a use application (table USEAPPLDTL).
	/// </summary>
	[Table("USEAPPLDTL")]
	public class ApplicationDetail : BusinessObject, IApplicationDetail
	{
		[Column("APDTLKEY", Key = true, Identity = true)]
		public int ApplicationDetailKey { get { return Get<int>(); } set { Set(value); } }

		[Column("APUSEKEY")]
		public IUseApplication UseApplication { get { return Ref<IUseApplication>(); } }

		[Column("APDTLTYPEKEY")]
		public IApplicationDetailType ApplicationDetailType { get { return Ref<IApplicationDetailType>(); } }

		[Column("VALUE")]
		public string Value { get { return Get<string>(); } set { Set(value); } }

		public Result AddApplicationDetail()
		{
			return Insert();
		}
	}

	public interface IApplicationDetailCollection : IBusinessObjectCollection<IApplicationDetail>
	{
	}

	public class ApplicationDetailCollection : BusinessObjectCollection<IApplicationDetail>, IApplicationDetailCollection
	{
	}
}
