// Stand-in for the maker's framework, written from its callers in the Use inspections module.
// ComponentList: an applet's business components under string IDs, in the order they were added.
using System;
using System.Collections;
using System.Collections.Specialized;

namespace Welririx.Core
{
	[Serializable]
	public class ComponentList : IEnumerable
	{
		private readonly OrderedDictionary m_Items = new OrderedDictionary();

		/// <summary>The user that components created here by moniker belong to.</summary>
		public object Owner { get; set; }

		public int Count
		{
			get { return m_Items.Count; }
		}

		public Result Add(object component, string id)
		{
			if (component == null) return new Result(2001, ResultSeverity.Error, "No component to add as " + id);
			m_Items[id] = component;
			return Result.Success;
		}

		/// <summary>Creates the component named by the moniker and adds it.</summary>
		public Result Add(string moniker, string id)
		{
			return Add(ServerApplication.NewComponent(moniker, null, Owner), id);
		}

		public object GetByID(string id)
		{
			return id == null ? null : m_Items[id];
		}

		public Result Clear()
		{
			m_Items.Clear();
			return Result.Success;
		}

		public IEnumerator GetEnumerator()
		{
			return m_Items.GetEnumerator();
		}
	}
}
