// Stand-in for Unity's PlayerPrefs: a plain replacement so the game runs outside Unity; not the real
// engine. The values live in PlayerPrefs.json under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		private static Dictionary<string, object> _values;

		private static string path {
			get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
		}

		private static Dictionary<string, object> values {
			get {
				if (_values == null) {
					_values = new Dictionary<string, object>();
					if (File.Exists(path)) {
						foreach (JProperty property in JObject.Parse(File.ReadAllText(path)).Properties()) {
							if (property.Value.Type == JTokenType.Integer) {
								_values[property.Name] = (int)property.Value;
							} else {
								_values[property.Name] = (string)property.Value;
							}
						}
					}
				}
				return _values;
			}
		}

		public static bool HasKey(string key) {
			return values.ContainsKey(key);
		}

		public static int GetInt(string key, int defaultValue = 0) {
			object value;
			if (values.TryGetValue(key, out value) && value is int) {
				return (int)value;
			}
			return defaultValue;
		}

		public static void SetInt(string key, int value) {
			values[key] = value;
			// Unlike Unity, which writes to disk only on Save or quit, every set or delete here
			// rewrites the whole file at once.
			Save();
		}

		public static string GetString(string key, string defaultValue = "") {
			object value;
			if (values.TryGetValue(key, out value) && value is string) {
				return (string)value;
			}
			return defaultValue;
		}

		public static void SetString(string key, string value) {
			values[key] = value;
			Save();
		}

		public static void DeleteKey(string key) {
			values.Remove(key);
			Save();
		}

		public static void Save() {
			File.WriteAllText(path, JsonConvert.SerializeObject(values, Formatting.Indented));
		}
	}
}
