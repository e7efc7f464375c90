// Stand-in for UnityEngine.PlayerPrefs: ints and strings kept in PlayerPrefs.json under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		private const string fileName = "PlayerPrefs.json";

		private static string _path;
		private static Dictionary<string, object> _values;

		// Read again whenever persistentDataPath changes.
		private static Dictionary<string, object> values
		{
			get
			{
				string path = Path.Combine(Application.persistentDataPath, fileName);
				if (_values == null || path != _path)
				{
					_path = path;
					_values = read(path);
				}
				return _values;
			}
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			object value;
			return values.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
		}

		/// <summary>
		/// SetInt, SetString and DeleteKey write the whole file straight away. Unity instead keeps
		/// changes in memory until PlayerPrefs.Save is called or the application quits.
		/// </summary>
		public static void SetInt(string key, int value) { values[key] = value; save(); }

		public static string GetString(string key, string defaultValue = "")
		{
			object value;
			return values.TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
		}

		public static void SetString(string key, string value) { values[key] = value; save(); }

		public static void DeleteKey(string key)
		{
			if (values.Remove(key)) save();
		}

		internal static void reset()
		{
			_path = null;
			_values = null;
		}

		private static Dictionary<string, object> read(string path)
		{
			var result = new Dictionary<string, object>();
			if (!File.Exists(path)) return result;
			using (var document = JsonDocument.Parse(File.ReadAllText(path)))
			{
				foreach (var property in document.RootElement.EnumerateObject())
				{
					if (property.Value.ValueKind == JsonValueKind.Number) result[property.Name] = property.Value.GetInt32();
					else if (property.Value.ValueKind == JsonValueKind.String) result[property.Name] = property.Value.GetString();
				}
			}
			return result;
		}

		private static void save()
		{
			using (var stream = File.Create(_path))
			using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true }))
			{
				writer.WriteStartObject();
				foreach (var pair in _values)
				{
					if (pair.Value is int) writer.WriteNumber(pair.Key, (int)pair.Value);
					else writer.WriteString(pair.Key, (string)pair.Value);
				}
				writer.WriteEndObject();
			}
		}
	}
}
