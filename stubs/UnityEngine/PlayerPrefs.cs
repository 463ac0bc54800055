// Stand-in for Unity's PlayerPrefs and JsonUtility (engine: not rebuilt; prefs kept in persistentDataPath/PlayerPrefs.json, JSON through Newtonsoft.Json).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> prefs;

		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

		static Dictionary<string, object> Prefs
		{
			get
			{
				if (prefs == null)
				{
					prefs = new Dictionary<string, object>();
					if (File.Exists(FilePath))
						foreach (var p in JObject.Parse(File.ReadAllText(FilePath)).Properties())
							prefs[p.Name] = p.Value.Type == JTokenType.Integer ? p.Value.ToObject<int>()
								: p.Value.Type == JTokenType.Float ? p.Value.ToObject<float>() : (object)p.Value.ToString();
				}
				return prefs;
			}
		}

		public static void SetInt(string key, int value) => Set(key, value);
		public static void SetString(string key, string value) => Set(key, value);
		public static int GetInt(string key) => GetInt(key, 0);
		public static int GetInt(string key, int defaultValue) => Prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		public static string GetString(string key, string defaultValue) => Prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue;

		public static void Save() => File.WriteAllText(FilePath, JsonConvert.SerializeObject(Prefs, Formatting.Indented));

		/// <summary>
		/// Every SetInt or SetString writes the whole file straight away in this stub, while Unity
		/// keeps changes in memory until Save is called or the application quits.
		/// </summary>
		static void Set(string key, object value)
		{
			Prefs[key] = value;
			Save();
		}

		internal static void Reset() => prefs = null;
	}

	public static class JsonUtility
	{
		// As Unity's: public fields (and [SerializeField] ones) filled where a JSON key equals the field name exactly.
		public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json)) return null;
			// Unity's JsonUtility only accepts JSON that represents an object and throws
			// otherwise, while this stub also reads a top-level array or plain value through Read.
			return Read(JToken.Parse(json), type);
		}

		static object Read(JToken token, Type type)
		{
			if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
			{
				Type item = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(item));
				if (token is JArray array) foreach (JToken t in array) list.Add(Read(t, item));
				if (!type.IsArray) return list;
				Array result = Array.CreateInstance(item, list.Count);
				list.CopyTo(result, 0);
				return result;
			}
			if (token is JObject obj && type.IsClass && type != typeof(string))
			{
				object target = Activator.CreateInstance(type, true);
				Fill(obj, target);
				return target;
			}
			return token.Type == JTokenType.Null ? null : token.ToObject(type);
		}

		static void Fill(JObject obj, object target)
		{
			foreach (FieldInfo f in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
				if (f.IsNotSerialized || !obj.TryGetValue(f.Name, out JToken value)) continue;
				f.SetValue(target, Read(value, f.FieldType));
			}
		}
	}
}
