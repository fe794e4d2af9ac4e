/*
 * Maps result codes and the filter groups they are arranged in. An inspection points to a result
 * code. That code's ResultAction, and its CheckForPartial flag taken with the inspection's
 * IsPartial, decide in Inspection whether a re-inspection is created. Filter groups relate to
 * inspection types and to result codes through two separate link tables. Each link row has its own
 * identity key and two references, so one group can link many types and codes, and one type or
 * code can be in many groups.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.CDR.Use
{
	/// <summary>
	/// Inspection reads Code, ResultAction and CheckForPartial from this contract when recording a
	/// result.
	/// </summary>
	public interface IInspectionResult : IBusinessObject
	{
		string Code { get; set; }
		string Description { get; set; }
		UseInspectionResultAction ResultAction { get; set; }
		bool CheckForPartial { get; set; }
		ICodeViolationStatus AutoComplianceCodeViolationStatus { get; }
		DateTime EffectiveDate { get; set; }
		DateTime ExpireDate { get; set; }
		IFormulaHandler AddReInspectionFormula { get; }
		IFormulaHandler InspScheduleDateFormula { get; }
	}

	/// <summary>
	/// A result code (table USEINSPRESULT), keyed by its code.
	/// </summary>
	[Table("USEINSPRESULT")]
	public class InspectionResult : BusinessObject, IInspectionResult
	{
		/// <summary>
		/// The key is the code string itself, so the five-argument RecordInspectionResult moves a
		/// result between inspections by copying this value.
		/// </summary>
		[Column("CODE", Key = true)]
		public string Code { get { return Get<string>(); } set { Set(value); } }

		[Column("DESCRIPTION")]
		public string Description { get { return Get<string>(); } set { Set(value); } }

		/// <summary>
		/// Held as the UseInspectionResultAction enum. A change to that enum's numbers changes the
		/// meaning of stored rows.
		/// </summary>
		[Column("RESULTACTION")]
		public UseInspectionResultAction ResultAction { get { return Get<UseInspectionResultAction>(); } set { Set(value); } }

		/// <summary>
		/// Only matters on an inspection whose IsPartial is true. There it asks for a re-inspection
		/// whatever the action.
		/// </summary>
		[Column("CHECKFORPARTIAL")]
		public bool CheckForPartial { get { return Get<bool>(); } set { Set(value); } }

		[Column("AUTOCOMPLSTATUS")]
		public ICodeViolationStatus AutoComplianceCodeViolationStatus { get { return Ref<ICodeViolationStatus>(); } }

		[Column("EFFDT")]
		public DateTime EffectiveDate { get { return Get<DateTime>(); } set { Set(value); } }

		[Column("EXPDT")]
		public DateTime ExpireDate { get { return Get<DateTime>(); } set { Set(value); } }

		[Column("REINSPFORMULA")]
		public IFormulaHandler AddReInspectionFormula { get { return Ref<IFormulaHandler>(); } }

		[Column("SCHEDDTFORMULA")]
		public IFormulaHandler InspScheduleDateFormula { get { return Ref<IFormulaHandler>(); } }
	}

	public interface IInspectionResultCollection : IBusinessObjectCollection<IInspectionResult>
	{
	}

	public class InspectionResultCollection : BusinessObjectCollection<IInspectionResult>, IInspectionResultCollection
	{
	}

	public interface IFilterGroup : IBusinessObject
	{
		int FilterGroupKey { get; set; }
		string Name { get; set; }
		CDRFilterCodeGroupType GroupType { get; set; }
		bool ShowAllCode { get; set; }
		IInspectionTypeFilterGroupLinkCollection InspectionTypeLinks { get; }
	}

	/// <summary>
	/// A named group of result codes (table FILTERGROUP) that inspection types are linked to.
	/// </summary>
	[Table("FILTERGROUP")]
	public class FilterGroup : BusinessObject, IFilterGroup
	{
		/// <summary>
		/// A group's identity key, which both link tables refer to through FILTERGROUPKEY.
		/// </summary>
		[Column("FILTERGROUPKEY", Key = true, Identity = true)]
		public int FilterGroupKey { get { return Get<int>(); } set { Set(value); } }

		[Column("NAME")]
		public string Name { get { return Get<string>(); } set { Set(value); } }

		[Column("GROUPTYPE")]
		public CDRFilterCodeGroupType GroupType { get { return Get<CDRFilterCodeGroupType>(); } set { Set(value); } }

		[Column("SHOWALLCODE")]
		public bool ShowAllCode { get { return Get<bool>(); } set { Set(value); } }

		/// <summary>
		/// Type links are loaded as children by group key. Result code links are not exposed here,
		/// so they are read through their own collection.
		/// </summary>
		[Column("FILTERGROUPKEY")]
		public IInspectionTypeFilterGroupLinkCollection InspectionTypeLinks { get { return Children<IInspectionTypeFilterGroupLinkCollection>(); } }
	}

	public interface IFilterGroupCollection : IBusinessObjectCollection<IFilterGroup>
	{
	}

	public class FilterGroupCollection : BusinessObjectCollection<IFilterGroup>, IFilterGroupCollection
	{
	}

	public interface IInspectionTypeFilterGroupLink : IBusinessObject
	{
		int LinkKey { get; set; }
		IFilterGroup FilterGroup { get; }
		IInspectionType InspectionType { get; }
	}

	/// <summary>
	/// Links a filter group to an inspection type (table FILTERGROUPINSPTYPE).
	/// </summary>
	[Table("FILTERGROUPINSPTYPE")]
	public class InspectionTypeFilterGroupLink : BusinessObject, IInspectionTypeFilterGroupLink
	{
		/// <summary>
		/// Each link has its own key, so the same group and type pair could in principle be stored
		/// twice.
		/// </summary>
		[Column("LINKKEY", Key = true, Identity = true)]
		public int LinkKey { get { return Get<int>(); } set { Set(value); } }

		[Column("FILTERGROUPKEY")]
		public IFilterGroup FilterGroup { get { return Ref<IFilterGroup>(); } }

		/// <summary>
		/// The type side of the link refers to the inspection type by its INSPTYPEKEY.
		/// </summary>
		[Column("INSPTYPEKEY")]
		public IInspectionType InspectionType { get { return Ref<IInspectionType>(); } }
	}

	public interface IInspectionTypeFilterGroupLinkCollection : IBusinessObjectCollection<IInspectionTypeFilterGroupLink>
	{
	}

	public class InspectionTypeFilterGroupLinkCollection : BusinessObjectCollection<IInspectionTypeFilterGroupLink>, IInspectionTypeFilterGroupLinkCollection
	{
	}

	public interface IInspectionResultGroupLink : IBusinessObject
	{
		int LinkKey { get; set; }
		IFilterGroup FilterGroup { get; }
		IInspectionResult InspectionResult { get; }
	}

	/// <summary>
	/// Puts a result code in a filter group (table USEINSPRESULTGROUPLINK).
	/// </summary>
	[Table("USEINSPRESULTGROUPLINK")]
	public class InspectionResultGroupLink : BusinessObject, IInspectionResultGroupLink
	{
		[Column("LINKKEY", Key = true, Identity = true)]
		public int LinkKey { get { return Get<int>(); } set { Set(value); } }

		/// <summary>
		/// References the group by the same FILTERGROUPKEY that type links use.
		/// </summary>
		[Column("FILTERGROUPKEY")]
		public IFilterGroup FilterGroup { get { return Ref<IFilterGroup>(); } }

		/// <summary>
		/// Refers to the result code by its string key, since result codes have no numeric key.
		/// </summary>
		[Column("RESULTCODE")]
		public IInspectionResult InspectionResult { get { return Ref<IInspectionResult>(); } }
	}

	public interface IInspectionResultGroupLinkCollection : IBusinessObjectCollection<IInspectionResultGroupLink>
	{
	}

	/// <summary>
	/// Holds the result code links of one or more groups.
	/// </summary>
	public class InspectionResultGroupLinkCollection : BusinessObjectCollection<IInspectionResultGroupLink>, IInspectionResultGroupLinkCollection
	{
	}
}
