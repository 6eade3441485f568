// Stand-in for Game Data Editor's runtime (Celio Games): items read from a JSON data file in Resources, changed fields kept in PlayerPrefs; not the real library.
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace GameDataEditor
{
	public abstract class IGDEData
	{
		protected string _key;

		public string Key
		{
			get { return _key; }
		}

		public abstract void LoadFromDict(string dataKey, Dictionary<string, object> dict);
	}

	public static class GDEDataManager
	{
		const string SchemaKey = "_gdeSchema";

		// item key -> field -> value: the file's values with the saved and the current changes laid over
		static Dictionary<string, Dictionary<string, object>> _DataDictionary;
		// PlayerPrefs key (item_field) -> value changed since the last Save
		static Dictionary<string, bool> _ModifiedData;

		// The game ships its data file plain (encrypted is false)
		public static void Init(string dataFilePath, bool encrypted)
		{
			_DataDictionary = new Dictionary<string, Dictionary<string, object>>();
			_ModifiedData = new Dictionary<string, bool>();

			TextAsset dataAsset = Resources.Load<TextAsset>(dataFilePath);
			using (JsonDocument doc = JsonDocument.Parse(dataAsset.text))
			{
				foreach (JsonProperty item in doc.RootElement.EnumerateObject())
				{
					Dictionary<string, object> fields = new Dictionary<string, object>();
					foreach (JsonProperty field in item.Value.EnumerateObject())
					{
						fields.Add(field.Name, ToValue(field.Value, PrefsKey(item.Name, field.Name)));
					}
					_DataDictionary.Add(item.Name, fields);
				}
			}
		}

		public static List<T> GetAllItems<T>() where T : IGDEData, new()
		{
			string schema = GDEExtensions.SchemaName(typeof(T));
			List<T> items = new List<T>();
			foreach (KeyValuePair<string, Dictionary<string, object>> pair in _DataDictionary)
			{
				if (schema.Equals(pair.Value[SchemaKey]))
				{
					T item = new T();
					item.LoadFromDict(pair.Key, pair.Value);
					items.Add(item);
				}
			}
			return items;
		}

		public static void SetBool(string key, string fieldName, bool value)
		{
			_DataDictionary[key][fieldName] = value;
			_ModifiedData[PrefsKey(key, fieldName)] = value;
		}

		public static void Save()
		{
			foreach (KeyValuePair<string, bool> pair in _ModifiedData)
			{
				PlayerPrefs.SetInt(pair.Key, pair.Value ? 1 : 0);
			}
			_ModifiedData.Clear();
			PlayerPrefs.Save();
		}

		static string PrefsKey(string key, string fieldName)
		{
			return key + "_" + fieldName;
		}

		// Only bool fields are ever changed, so only they can have a saved value
		static object ToValue(JsonElement element, string prefsKey)
		{
			switch (element.ValueKind)
			{
				case JsonValueKind.True:
				case JsonValueKind.False:
					bool value = element.GetBoolean();
					return PlayerPrefs.HasKey(prefsKey) ? PlayerPrefs.GetInt(prefsKey) == 1 : value;
				case JsonValueKind.Number:
					return element.GetInt32();
				default:
					return element.GetString();
			}
		}
	}
}
