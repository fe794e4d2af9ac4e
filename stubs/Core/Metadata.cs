// Stand-in for the maker's framework, written from its callers in the Use inspections module.
// Metadata that business classes declare with attributes: their table, key, ID and columns. Common IDs
// such as "Inspection.UseApplication.ApplicationType.ApplicationType" are resolved through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace Welririx.Core.Data
{
	[AttributeUsage(AttributeTargets.Class)]
	public class TableAttribute : Attribute
	{
		public string Name { get; private set; }
		public TableAttribute(string name) { Name = name; }
	}

	/// <summary>
	/// A column of the class's table. On a reference it is the foreign key column holding the referenced
	/// object's key; on a collection it is the column of the items' table that holds this object's key.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class ColumnAttribute : Attribute
	{
		public string Name { get; private set; }
		public bool Key { get; set; }
		public bool Id { get; set; }
		public bool Identity { get; set; }
		public ColumnAttribute(string name) { Name = name; }
	}

	public enum MapKind { Value, Reference, Collection }

	public class PropertyMap
	{
		public PropertyInfo Property;
		/// <summary>The property's name; an explicit interface property goes by its own short name.</summary>
		public string Name;
		public string Column;
		public MapKind Kind;
		/// <summary>The class referred to, or the item class of a collection.</summary>
		public Type Target;
		public bool IsKey;
		public bool IsId;
		public bool Identity;
	}

	public class EntityInfo
	{
		private static readonly Dictionary<Type, EntityInfo> m_Cache = new Dictionary<Type, EntityInfo>();

		public Type Type;
		public string Table;
		public PropertyMap Key;
		public PropertyMap Id;
		public readonly List<PropertyMap> Maps = new List<PropertyMap>();
		public readonly Dictionary<string, PropertyMap> ByName = new Dictionary<string, PropertyMap>(StringComparer.OrdinalIgnoreCase);

		public static EntityInfo Of(Type type)
		{
			if (type == null) return null;
			type = ServerApplication.ImplementationOf(type);
			if (type == null) return null;
			lock (m_Cache)
			{
				EntityInfo info;
				if (m_Cache.TryGetValue(type, out info)) return info;
				TableAttribute table = (TableAttribute)Attribute.GetCustomAttribute(type, typeof(TableAttribute), true);
				if (table == null)
				{
					Type item = ItemTypeOf(type);
					if (item != null && item != type) return Of(item);
					return null;
				}
				info = new EntityInfo { Type = type, Table = table.Name };
				m_Cache[type] = info;
				foreach (PropertyInfo p in type.GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
				{
					ColumnAttribute col = (ColumnAttribute)Attribute.GetCustomAttribute(p, typeof(ColumnAttribute), true);
					if (col == null) continue;
					PropertyMap map = new PropertyMap { Property = p, Name = p.Name.Substring(p.Name.LastIndexOf('.') + 1), Column = col.Name, IsKey = col.Key, IsId = col.Id, Identity = col.Identity, Kind = MapKind.Value };
					Type item = ItemTypeOf(p.PropertyType);
					if (item != null)
					{
						map.Kind = MapKind.Collection;
						map.Target = item;
					}
					else if (!p.PropertyType.IsValueType && p.PropertyType != typeof(string))
					{
						map.Kind = MapKind.Reference;
						map.Target = ServerApplication.ImplementationOf(p.PropertyType);
					}
					info.Maps.Add(map);
					info.ByName[map.Name] = map;
					if (map.IsKey) info.Key = map;
					if (map.IsId) info.Id = map;
				}
				return info;
			}
		}

		/// <summary>The item class of a business collection, or null for anything else.</summary>
		public static Type ItemTypeOf(Type type)
		{
			type = ServerApplication.ImplementationOf(type);
			for (Type t = type; t != null; t = t.BaseType)
			{
				if (t.IsGenericType && t.GetGenericTypeDefinition().Name.StartsWith("BusinessObjectCollection"))
					return ServerApplication.ImplementationOf(t.GetGenericArguments()[0]);
			}
			return null;
		}

		public PropertyMap Map(string name)
		{
			PropertyMap map;
			ByName.TryGetValue(name, out map);
			return map;
		}

		/// <summary>The class that a common ID's first part names: the module's own, then any stand-in's.</summary>
		public static EntityInfo ForName(string common, string name)
		{
			Type t = ServerApplication.FindType("Welririx." + common + "." + name);
			if (t == null)
			{
				foreach (string ns in new[] { "Welririx.CDR", "Welririx.Resources", "Welririx.Property", "Welririx.Core.AccessControl" })
				{
					t = ServerApplication.FindType(ns + "." + name);
					if (t != null) break;
				}
			}
			return Of(t);
		}
	}
}
