// Stand-in for the maker's framework, written from its callers in the Use inspections module.
// Business objects and collections: property values kept by name, loaded, inserted, updated and
// deleted through the table and columns their classes declare (see Metadata.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using Mono.Data.Sqlite;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;

namespace Welririx.Core.Business
{
	public interface IBusinessObject : IComponent
	{
		Result LoadByKey();
		Result LoadByID();
		Result Load();
		Result Clear();
		Result Insert();
		Result Update();
		Result Delete();
		bool ProcessCollectionsRecursively { get; set; }
	}

	public interface IBusinessObjectCollection : IComponent, IEnumerable
	{
		int Count { get; }
		Result Load();
		Result Load(DBOperativeCollection wheres);
		Result Load(DBOperativeCollection tables, DBOperativeCollection wheres);
		Result Load(DBOperativeCollection tables, DBOperativeCollection wheres, DBOperativeCollection orderBy);
		Result Clear();
		Result FindByKey<TItem>(object key, ref TItem item);
	}

	public interface IBusinessObjectCollection<T> : IBusinessObjectCollection
	{
		Result Add(T item);
		T this[int index] { get; }
	}

	/// <summary>Result codes the data layer gives.</summary>
	public static class DataResultCodes
	{
		/// <summary>A row is still referred to, or refers to a row that is not there.</summary>
		public const long ParentKeyNotFound = 6012;
		public const long DatabaseError = 6000;
		public const long NothingToLoadBy = 6001;
	}

	public abstract class BusinessObject : IBusinessObject
	{
		private readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();
		private bool m_Loaded;
		private bool m_Loading;

		public UserInfo UserInfo { get; set; }
		public bool ProcessCollectionsRecursively { get; set; }

		protected EntityInfo Info
		{
			get { return EntityInfo.Of(GetType()); }
		}

		protected DataProvider Provider
		{
			get { return (UserInfo != null && UserInfo.UsersDefaultProvider != null) ? UserInfo.UsersDefaultProvider : DataProvider.Default; }
		}

		#region Property values
		protected T Get<T>([CallerMemberName] string name = null)
		{
			EnsureLoaded(name);
			object value;
			if (m_Values.TryGetValue(name, out value) && value != null) return (T)value;
			if (typeof(T) == typeof(string)) return (T)(object)NullDefault.StringDefault;
			if (typeof(T) == typeof(DateTime)) return (T)(object)NullDefault.DateTimeDefault;
			return default(T);
		}

		protected void Set(object value, [CallerMemberName] string name = null)
		{
			m_Values[name] = value;
			PropertyMap key = Info == null ? null : Info.Key;
			if (key != null && key.Name == name) m_Loaded = false;
		}

		/// <summary>A referenced object, created on first use; its key is the foreign key.</summary>
		protected T Ref<T>([CallerMemberName] string name = null) where T : class
		{
			EnsureLoaded(name);
			object value;
			if (!m_Values.TryGetValue(name, out value) || value == null)
			{
				value = ServerApplication.NewComponent(typeof(T), UserInfo);
				m_Values[name] = value;
			}
			return (T)value;
		}

		protected void SetRef(object value, [CallerMemberName] string name = null)
		{
			m_Values[name] = value;
		}

		/// <summary>The objects whose rows hold this object's key, loaded on first use.</summary>
		protected T Children<T>([CallerMemberName] string name = null) where T : class
		{
			object value;
			if (!m_Values.TryGetValue(name, out value) || value == null)
			{
				value = ServerApplication.NewComponent(typeof(T), UserInfo);
				m_Values[name] = value;
			}
			IChildCollection children = value as IChildCollection;
			PropertyMap map = Info.Map(name);
			object key = KeyValue;
			if (children != null && map != null && !Equals(children.ParentKey, key))
			{
				children.SetParent(map.Column, key);
				if (HasKey(key)) children.LoadChildren();
			}
			return (T)value;
		}

		private void EnsureLoaded(string name)
		{
			if (m_Loaded || m_Loading || Info == null || Info.Key == null || Info.Key.Name == name) return;
			if (!HasKey(KeyValue)) return;
			LoadByKey();
		}
		#endregion

		#region Keys
		public object KeyValue
		{
			get
			{
				object v;
				return Info != null && Info.Key != null && m_Values.TryGetValue(Info.Key.Name, out v) ? v : null;
			}
		}

		/// <summary>Keys 0 and 1 and blank codes mean "none".</summary>
		public static bool HasKey(object key)
		{
			if (key == null) return false;
			if (key is int || key is long) return Convert.ToInt64(key) > 1;
			return key.ToString().Trim().Length > 0;
		}

		private static object ColumnValueOf(PropertyMap map, BusinessObject owner)
		{
			object value;
			owner.m_Values.TryGetValue(map.Name, out value);
			if (map.Kind == MapKind.Reference)
			{
				BusinessObject target = value as BusinessObject;
				object key = target == null ? null : target.KeyValue;
				EntityInfo ti = EntityInfo.Of(map.Target);
				bool isText = ti != null && ti.Key != null && ti.Key.Property.PropertyType == typeof(string);
				if (!HasKey(key)) return isText ? (object)" " : DBNull.Value;
				return key;
			}
			if (value == null && map.Property.PropertyType == typeof(bool)) return "N";
			return value;
		}
		#endregion

		#region Load, insert, update, delete
		/// <summary>Sets the properties from a row of this class's table.</summary>
		public virtual void Fill(DataRow row)
		{
			m_Loading = true;
			try
			{
				foreach (PropertyMap map in Info.Maps)
				{
					if (map.Kind == MapKind.Collection || !row.Table.Columns.Contains(map.Column)) continue;
					object raw = row[map.Column];
					if (map.Kind == MapKind.Reference)
					{
						BusinessObject target = ServerApplication.NewComponent(map.Target, UserInfo) as BusinessObject;
						EntityInfo ti = EntityInfo.Of(map.Target);
						target.m_Values[ti.Key.Name] = FromDb(raw, ti.Key.Property.PropertyType);
						m_Values[map.Name] = target;
					}
					else
					{
						m_Values[map.Name] = FromDb(raw, map.Property.PropertyType);
					}
				}
				// Child collections are reloaded for the new key on their next use.
				foreach (PropertyMap map in Info.Maps)
				{
					IChildCollection c;
					object v;
					if (map.Kind == MapKind.Collection && m_Values.TryGetValue(map.Name, out v) && (c = v as IChildCollection) != null) c.SetParent(map.Column, null);
				}
				m_Loaded = true;
			}
			finally
			{
				m_Loading = false;
			}
		}

		public static object FromDb(object raw, Type type)
		{
			if (raw == null || raw is DBNull)
			{
				if (type == typeof(string)) return NullDefault.StringDefault;
				if (type == typeof(DateTime)) return NullDefault.DateTimeDefault;
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			}
			if (type == typeof(bool)) return Converter.CastToBool(raw);
			if (type == typeof(int)) return Converter.CastToInt(raw);
			if (type == typeof(DateTime)) return Converter.CastToDateTime(raw);
			if (type == typeof(double)) return Converter.CastToDouble(raw);
			if (type == typeof(decimal)) return (decimal)Converter.CastToDouble(raw);
			if (type.IsEnum) return Enum.ToObject(type, Converter.CastToInt(raw));
			if (type == typeof(string)) return Converter.CastToString(raw);
			return raw;
		}

		protected Result LoadWhere(DBOperativeCollection wheres)
		{
			SqlBuilder sb = new SqlBuilder(Provider);
			sb.SetRoot(Info);
			sb.SelectAllOfRoot();
			sb.SetAllWhereOperatives(wheres);
			DataSetPager dsp;
			Result r;
			try { r = sb.ExecuteSql(out dsp); }
			catch (ArgumentException e) { return new Result(DataResultCodes.DatabaseError, ResultSeverity.Error, e.Message); }
			if (r.IsSuccess && !r.IsNoDataFound) Fill(dsp.Tables[0].Rows[0]);
			return r;
		}

		protected DBOperativeCollection Criterion(PropertyMap map, object value)
		{
			DBOperativeCollection ops = new DBOperativeCollection();
			ops.Add(new IDOperativeByCommonID(CommonOf(GetType()), GetType().Name + "." + map.Name, ComparisonOperator.Equal, value));
			return ops;
		}

		public static string CommonOf(Type t)
		{
			return t.Namespace.StartsWith("Welririx.") ? t.Namespace.Substring(9) : t.Namespace;
		}

		public virtual Result LoadByKey()
		{
			if (Info.Key == null || !HasKey(KeyValue)) return Result.NoDataFound;
			return LoadWhere(Criterion(Info.Key, KeyValue));
		}

		public virtual Result LoadByID()
		{
			PropertyMap id = Info.Id ?? Info.Key;
			object v;
			m_Values.TryGetValue(id.Name, out v);
			if (!HasKey(v)) return Result.NoDataFound;
			return LoadWhere(Criterion(id, v));
		}

		/// <summary>Loads the first row that matches every property that has a value.</summary>
		public virtual Result Load()
		{
			if (HasKey(KeyValue)) return LoadByKey();
			DBOperativeCollection ops = new DBOperativeCollection();
			foreach (PropertyMap map in Info.Maps)
			{
				if (map.Kind == MapKind.Collection) continue;
				object v = ColumnValueOf(map, this);
				if (v == null || v is DBNull || (v is string && ((string)v).Trim().Length == 0) || map.Property.PropertyType == typeof(bool)) continue;
				if (v is int && (int)v <= 1) continue;
				if (v is DateTime && (DateTime)v == NullDefault.DateTimeDefault) continue;
				ops.Add(new IDOperativeByCommonID(CommonOf(GetType()), GetType().Name + "." + map.Name, ComparisonOperator.Equal, v));
			}
			if (ops.Count == 0) return new Result(DataResultCodes.NothingToLoadBy, ResultSeverity.Error, "Nothing to load " + GetType().Name + " by");
			return LoadWhere(ops);
		}

		public virtual Result Clear()
		{
			m_Values.Clear();
			m_Loaded = false;
			return Result.Success;
		}

		public static Result FromException(Exception e)
		{
			SqliteException se = e as SqliteException;
			if (se != null && se.Message.IndexOf("FOREIGN KEY", StringComparison.OrdinalIgnoreCase) >= 0)
				return new Result(DataResultCodes.ParentKeyNotFound, ResultSeverity.Error, se.Message);
			return new Result(DataResultCodes.DatabaseError, ResultSeverity.Error, e.Message);
		}

		public virtual Result Insert()
		{
			List<string> cols = new List<string>();
			List<object> vals = new List<object>();
			foreach (PropertyMap map in Info.Maps)
			{
				if (map.Kind == MapKind.Collection) continue;
				if (map.IsKey && map.Identity && !HasKey(KeyValue)) continue;
				cols.Add(map.Column);
				vals.Add(ColumnValueOf(map, this));
			}
			string sql = "INSERT INTO " + Info.Table + " (" + string.Join(", ", cols) + ") VALUES (" +
				string.Join(", ", cols.Select((c, i) => "@p" + i)) + ")";
			try
			{
				long id = Provider.Insert(sql, vals.ToArray());
				if (Info.Key.Identity && !HasKey(KeyValue)) m_Values[Info.Key.Name] = (int)id;
				m_Loaded = true;
				return Result.Success;
			}
			catch (Exception e)
			{
				return FromException(e);
			}
		}

		public virtual Result Update()
		{
			List<string> sets = new List<string>();
			List<object> vals = new List<object>();
			foreach (PropertyMap map in Info.Maps)
			{
				if (map.Kind == MapKind.Collection || map.IsKey) continue;
				if (!m_Values.ContainsKey(map.Name)) continue;
				sets.Add(map.Column + " = @p" + vals.Count);
				vals.Add(ColumnValueOf(map, this));
			}
			if (sets.Count == 0) return Result.Success;
			vals.Add(KeyValue);
			try
			{
				int n = Provider.Execute("UPDATE " + Info.Table + " SET " + string.Join(", ", sets) + " WHERE " + Info.Key.Column + " = @p" + (vals.Count - 1), vals.ToArray());
				return n == 0 ? Result.NoDataFound : Result.Success;
			}
			catch (Exception e)
			{
				return FromException(e);
			}
		}

		public virtual Result Delete()
		{
			try
			{
				int n = Provider.Execute("DELETE FROM " + Info.Table + " WHERE " + Info.Key.Column + " = @p0", KeyValue);
				return n == 0 ? Result.NoDataFound : Result.Success;
			}
			catch (Exception e)
			{
				return FromException(e);
			}
		}
		#endregion
	}

	/// <summary>A collection that holds the items of one parent object.</summary>
	public interface IChildCollection
	{
		object ParentKey { get; }
		void SetParent(string column, object key);
		Result LoadChildren();
		/// <summary>Runs the collection's last load again, so it holds what is stored.</summary>
		Result Reload();
	}

	public class BusinessObjectCollection<T> : IBusinessObjectCollection<T>, IChildCollection where T : class
	{
		private readonly List<T> m_Items = new List<T>();
		private string m_ParentColumn;
		private DBOperativeCollection[] m_LastLoad;

		public UserInfo UserInfo { get; set; }
		public object ParentKey { get; private set; }

		protected DataProvider Provider
		{
			get { return (UserInfo != null && UserInfo.UsersDefaultProvider != null) ? UserInfo.UsersDefaultProvider : DataProvider.Default; }
		}

		protected EntityInfo ItemInfo
		{
			get { return EntityInfo.Of(typeof(T)); }
		}

		public int Count
		{
			get { return m_Items.Count; }
		}

		public T this[int index]
		{
			get { return m_Items[index]; }
		}

		public virtual Result Add(T item)
		{
			m_Items.Add(item);
			return Result.Success;
		}

		public virtual Result Clear()
		{
			m_Items.Clear();
			return Result.Success;
		}

		public IEnumerator GetEnumerator()
		{
			return m_Items.ToList().GetEnumerator();
		}

		public void SetParent(string column, object key)
		{
			m_ParentColumn = column;
			ParentKey = key;
		}

		public Result LoadChildren()
		{
			return Load();
		}

		public Result Reload()
		{
			return m_LastLoad == null ? Result.Success : Load(m_LastLoad[0], m_LastLoad[1], m_LastLoad[2]);
		}

		/// <summary>Finds the item with this key; the item is set only when it is of the asked type.</summary>
		public Result FindByKey<TItem>(object key, ref TItem item)
		{
			foreach (T candidate in m_Items)
			{
				BusinessObject bo = candidate as BusinessObject;
				if (bo != null && bo.KeyValue != null && key != null && string.Equals(bo.KeyValue.ToString().Trim(), key.ToString().Trim()))
				{
					if (candidate is TItem) item = (TItem)(object)candidate;
					return Result.Success;
				}
			}
			return Result.NoDataFound;
		}

		/// <summary>Loads the items of the parent, or those matching the collection's own column properties.</summary>
		public virtual Result Load()
		{
			DBOperativeCollection ops = new DBOperativeCollection();
			string common = BusinessObject.CommonOf(ItemInfo.Type);
			string prefix = ItemInfo.Type.Name + ".";
			foreach (PropertyMap map in ItemInfo.Maps)
			{
				if (m_ParentColumn != null && map.Column == m_ParentColumn && map.Kind != MapKind.Collection)
					ops.Add(new IDOperativeByCommonID(common, prefix + map.Name, ComparisonOperator.Equal, ParentKey));
			}
			foreach (System.Reflection.PropertyInfo p in GetType().GetProperties())
			{
				ColumnAttribute col = (ColumnAttribute)Attribute.GetCustomAttribute(p, typeof(ColumnAttribute), true);
				if (col == null) continue;
				object v = p.GetValue(this, null);
				if (!BusinessObject.HasKey(v)) continue;
				PropertyMap map = ItemInfo.Maps.FirstOrDefault(m => m.Column == col.Name && m.Kind != MapKind.Collection);
				if (map != null) ops.Add(new IDOperativeByCommonID(common, prefix + map.Name, ComparisonOperator.Equal, v));
			}
			return Load(null, ops, null);
		}

		public Result Load(DBOperativeCollection wheres)
		{
			return Load(null, wheres, null);
		}

		public Result Load(DBOperativeCollection tables, DBOperativeCollection wheres)
		{
			return Load(tables, wheres, null);
		}

		public virtual Result Load(DBOperativeCollection tables, DBOperativeCollection wheres, DBOperativeCollection orderBy)
		{
			m_Items.Clear();
			m_LastLoad = new[] { tables, wheres, orderBy };
			SqlBuilder sb = new SqlBuilder(Provider);
			sb.SetRoot(ItemInfo);
			sb.Distinct = true;
			sb.SelectAllOfRoot();
			DBOperativeCollection all = new DBOperativeCollection();
			if (tables != null) all.AddRange(tables);
			if (wheres != null) all.AddRange(wheres);
			sb.SetAllWhereOperatives(all);
			try
			{
				if (orderBy != null)
					foreach (DBOperative op in orderBy)
					{
						IDOperativeByCommonID c = op as IDOperativeByCommonID;
						if (c != null) sb.AddOrderBy(c.CommonID, c.QualifiedCommonID);
					}
				else if (ItemInfo.Key != null)
					sb.AddOrderBy(BusinessObject.CommonOf(ItemInfo.Type), ItemInfo.Type.Name + "." + ItemInfo.Key.Name);
			}
			catch (ArgumentException e)
			{
				return new Result(DataResultCodes.DatabaseError, ResultSeverity.Error, e.Message);
			}
			DataSetPager dsp;
			Result r = sb.ExecuteSql(out dsp);
			if (!r.IsSuccess || r.IsNoDataFound) return r;
			foreach (DataRow row in dsp.Tables[0].Rows)
			{
				BusinessObject item = (BusinessObject)ServerApplication.NewComponent(typeof(T), UserInfo);
				item.Fill(row);
				m_Items.Add((T)(object)item);
			}
			return r;
		}
	}
}
