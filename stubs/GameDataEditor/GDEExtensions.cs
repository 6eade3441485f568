// Stand-in for Game Data Editor's extension methods (Celio Games): schema names, item keys, asset names, typed reads of an item's fields; not the real library.
using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;

namespace GameDataEditor
{
	public static class GDEExtensions
	{
		// GDE names a schema's class GDE<Schema>Data
		public static string SchemaName(Type type)
		{
			return type.Name.Replace("GDE", "").Replace("Data", "");
		}

		public static string SchemaName(this IGDEData variable)
		{
			return SchemaName(variable.GetType());
		}

		public static string SchemaName<T>(this List<T> variable) where T : IGDEData
		{
			return SchemaName(typeof(T));
		}

		public static string SchemaName<T>(this List<List<T>> variable) where T : IGDEData
		{
			return SchemaName(typeof(T));
		}

		public static List<object> GetKeyList<T>(this List<T> variable) where T : IGDEData
		{
			return variable.ConvertAll<object>(item => item.Key);
		}

		public static List<List<object>> GetKeyList<T>(this List<List<T>> variable) where T : IGDEData
		{
			return variable.ConvertAll(list => list.GetKeyList());
		}

		// No asset database here: an asset is named by its object's name
		public static string GetPath(this Object variable)
		{
			return variable.name;
		}

		public static List<object> GetPathList<T>(this List<T> variable) where T : Object
		{
			return variable.ConvertAll<object>(item => item.GetPath());
		}

		public static List<List<object>> GetPathList<T>(this List<List<T>> variable) where T : Object
		{
			return variable.ConvertAll(list => list.GetPathList());
		}

		public static bool TryGetBool(this Dictionary<string, object> dict, string key, out bool value)
		{
			object obj;
			bool found = dict.TryGetValue(key, out obj);
			value = found ? (bool)obj : default(bool);
			return found;
		}

		public static bool TryGetInt(this Dictionary<string, object> dict, string key, out int value)
		{
			object obj;
			bool found = dict.TryGetValue(key, out obj);
			value = found ? (int)obj : default(int);
			return found;
		}

		public static bool TryGetString(this Dictionary<string, object> dict, string key, out string value)
		{
			object obj;
			bool found = dict.TryGetValue(key, out obj);
			value = found ? (string)obj : default(string);
			return found;
		}
	}
}
