using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.CDR.Use
{
	public interface IProcessState : IBusinessObject
	{
		int ProcessStateKey { get; set; }
		string Name { get; set; }
	}

	/// <summary>
	/// A process state (table PROCESSSTATE) that an inspection type is added on.
	/// </summary>
	[Table("PROCESSSTATE")]
	public class ProcessState : BusinessObject, IProcessState
	{
		[Column("PROCESSSTATEKEY", Key = true, Identity = true)]
		public int ProcessStateKey { get { return Get<int>(); } set { Set(value); } }

		[Column("NAME")]
		public string Name { get { return Get<string>(); } set { Set(value); } }
	}

	public interface IInspectionType : IBusinessObject
	{
		int InspectionTypeKey { get; set; }
		string Code { get; set; }
		string Description { get; set; }
		IApplicationType ApplicationType { get; }
		IProcessState AddOnProcessState { get; }
		DateTime EffectiveDate { get; set; }
		DateTime ExpireDate { get; set; }
		IFormulaHandler ScheduleConditionFormula { get; }
		Result ValidateInspectionType();
	}

	/// <summary>
	/// An inspection type (table USEINSPTYPE) of one application type.
	/// </summary>
	[Table("USEINSPTYPE")]
	public class InspectionType : BusinessObject, IInspectionType
	{
		/// <summary>
		/// A type given by its code alone is the one that the code names.
		/// </summary>
		[Column("INSPTYPEKEY", Key = true, Identity = true)]
		public int InspectionTypeKey
		{
			get
			{
				if (!HasKey(Get<int>()) && Code.Trim().Length > 0)
				{
					Load();
				}
				return Get<int>();
			}
			set { Set(value); }
		}

		/// <summary>
		/// Another code names another type of the same application type.
		/// </summary>
		[Column("INSPTYPE")]
		public string Code
		{
			get { return Get<string>(); }
			set
			{
				if (value != Code)
				{
					int applicationTypeKey = ApplicationType.ApplicationTypeKey;
					Clear();
					ApplicationType.ApplicationTypeKey = applicationTypeKey;
				}
				Set(value);
			}
		}

		[Column("DESCRIPTION")]
		public string Description { get { return Get<string>(); } set { Set(value); } }

		[Column("APTYPEKEY")]
		public IApplicationType ApplicationType { get { return Ref<IApplicationType>(); } }

		[Column("PROCESSSTATEKEY")]
		public IProcessState AddOnProcessState { get { return Ref<IProcessState>(); } }

		[Column("EFFDT")]
		public DateTime EffectiveDate { get { return Get<DateTime>(); } set { Set(value); } }

		[Column("EXPDT")]
		public DateTime ExpireDate { get { return Get<DateTime>(); } set { Set(value); } }

		[Column("SCHEDCONDFORMULA")]
		public IFormulaHandler ScheduleConditionFormula { get { return Ref<IFormulaHandler>(); } }

		/// <summary>
		/// Loads the type that its code names for its application type.
		/// </summary>
		public Result ValidateInspectionType()
		{
			if (HasKey(InspectionTypeKey))
			{
				return LoadByKey();
			}
			return Load();
		}
	}

	public interface IInspectionTypeCollection : IBusinessObjectCollection<IInspectionType>
	{
	}

	public class InspectionTypeCollection : BusinessObjectCollection<IInspectionType>, IInspectionTypeCollection
	{
	}
}
