/*
 * Maps the kinds of detail an inspection type can carry, the detail values recorded on one
 * inspection, and a log of text entries kept for each detail. Detail rows point to their
 * inspection and detail type by references, and they appear among the inspection's children
 * through the shared APUSEINSPKEY column. Log rows hold their detail's key as a plain integer
 * instead of a reference, and the log collection filters on that same integer.
 */
using System;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.CDR.Use
{
	public interface IInspectionDetailType : IBusinessObject
	{
		int InspectionDetailTypeKey { get; set; }
		string Description { get; set; }
		IInspectionType InspectionType { get; }
		IFormulaHandler AddOnConditionFormula { get; }
		int DisplayOrder { get; set; }
		string PagePath { get; set; }
		string ClassName { get; set; }
		IAccessItem AccessItem { get; }
	}

	/// <summary>
	/// A kind of inspection detail (table USEINSPDTLTYPE), guarded by its access item.
	/// </summary>
	[Table("USEINSPDTLTYPE")]
	public class InspectionDetailType : BusinessObject, IInspectionDetailType
	{
		[Column("APUSEINSPDTLTYPEKEY", Key = true, Identity = true)]
		public int InspectionDetailTypeKey { get { return Get<int>(); } set { Set(value); } }

		[Column("DESCRIPTION")]
		public string Description { get { return Get<string>(); } set { Set(value); } }

		/// <summary>
		/// Each detail kind belongs to one inspection type through this reference.
		/// </summary>
		[Column("INSPTYPEKEY")]
		public IInspectionType InspectionType { get { return Ref<IInspectionType>(); } }

		[Column("CONDFORMULA")]
		public IFormulaHandler AddOnConditionFormula { get { return Ref<IFormulaHandler>(); } }

		[Column("DISPLAYORDER")]
		public int DisplayOrder { get { return Get<int>(); } set { Set(value); } }

		[Column("PAGEPATH")]
		public string PagePath { get { return Get<string>(); } set { Set(value); } }

		[Column("CLASSNAME")]
		public string ClassName { get { return Get<string>(); } set { Set(value); } }

		/// <summary>
		/// Access is tied to the item named in ACCESSID.
		/// </summary>
		[Column("ACCESSID")]
		public IAccessItem AccessItem { get { return Ref<IAccessItem>(); } }
	}

	public interface IInspectionDetail : IBusinessObject
	{
		int InspectionDetailKey { get; set; }
		IInspection Inspection { get; }
		IInspectionDetailType InspectionDetailType { get; }
		string Value { get; set; }
		Result AddInspectionDetail();
	}

	/// <summary>
	/// A detail recorded on an inspection (table USEINSPDTL).
	/// </summary>
	[Table("USEINSPDTL")]
	public class InspectionDetail : BusinessObject, IInspectionDetail
	{
		[Column("APUSEINSPDTLKEY", Key = true, Identity = true)]
		public int InspectionDetailKey { get { return Get<int>(); } set { Set(value); } }

		/// <summary>
		/// This is the same column Inspection.InspectionDetails joins on, so a stored detail shows
		/// up among that inspection's children.
		/// </summary>
		[Column("APUSEINSPKEY")]
		public IInspection Inspection { get { return Ref<IInspection>(); } }

		/// <summary>
		/// The detail kind is referenced by its identity key, not by description.
		/// </summary>
		[Column("APUSEINSPDTLTYPEKEY")]
		public IInspectionDetailType InspectionDetailType { get { return Ref<IInspectionDetailType>(); } }

		[Column("VALUE")]
		public string Value { get { return Get<string>(); } set { Set(value); } }

		public Result AddInspectionDetail()
		{
			// Inserts the row as it stands, with no check of its own between the detail kind and
			// the inspection's type.
			return Insert();
		}
	}

	public interface IInspectionDetailCollection : IBusinessObjectCollection<IInspectionDetail>
	{
	}

	public class InspectionDetailCollection : BusinessObjectCollection<IInspectionDetail>, IInspectionDetailCollection
	{
	}

	public interface IInspectionDetailLog : IBusinessObject
	{
		int InspectionDetailLogKey { get; set; }
		/// <summary>
		/// A plain integer holding the detail's key, so no detail object is loaded through a log
		/// entry.
		/// </summary>
		int InspectionDetail { get; set; }
		DateTime LogDateTime { get; set; }
		string EmployeeID { get; set; }
		string Text { get; set; }
	}

	/// <summary>
	/// One entry of an inspection detail's log (table USEINSPDTLLOG).
	/// </summary>
	[Table("USEINSPDTLLOG")]
	public class InspectionDetailLog : BusinessObject, IInspectionDetailLog
	{
		[Column("LOGKEY", Key = true, Identity = true)]
		public int InspectionDetailLogKey { get { return Get<int>(); } set { Set(value); } }

		/// <summary>
		/// Holds the value of the detail's APUSEINSPDTLKEY.
		/// </summary>
		[Column("APUSEINSPDTLKEY")]
		public int InspectionDetail { get { return Get<int>(); } set { Set(value); } }

		[Column("LOGDTTM")]
		public DateTime LogDateTime { get { return Get<DateTime>(); } set { Set(value); } }

		/// <summary>
		/// The employee is kept as an ID string, not as an employee reference.
		/// </summary>
		[Column("EMPLOYEEID")]
		public string EmployeeID { get { return Get<string>(); } set { Set(value); } }

		[Column("TEXT")]
		public string Text { get { return Get<string>(); } set { Set(value); } }
	}

	public interface IInspectionDetailLogCollection : IBusinessObjectCollection<IInspectionDetailLog>
	{
		/// <summary>
		/// Setting this chooses which detail's entries the collection covers.
		/// </summary>
		int InspectionDetail { get; set; }
	}

	public class InspectionDetailLogCollection : BusinessObjectCollection<IInspectionDetailLog>, IInspectionDetailLogCollection
	{
		/// <summary>
		/// Key of the inspection detail whose log Load reads.
		/// </summary>
		[Column("APUSEINSPDTLKEY")]
		public int InspectionDetail { get; set; }
	}
}
