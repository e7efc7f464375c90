// Stand-in for UnityEngine.JsonUtility: Unity's serialized fields as JSON, enums as numbers, serialization callbacks on nested objects too.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
	public static class JsonUtility
	{
		// Unity's depth limit for nested serializable classes.
		private const int maxDepth = 10;

		public static string ToJson(object obj) { return ToJson(obj, false); }

		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null) return "";
			using (var stream = new MemoryStream())
			{
				var options = new JsonWriterOptions { Indented = prettyPrint, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
				using (var writer = new Utf8JsonWriter(stream, options)) writeObject(writer, obj, obj.GetType(), 0);
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }

		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json)) return null;
			using (var document = JsonDocument.Parse(json))
			{
				var obj = SerializedFields.create(type);
				readObject(document.RootElement, obj, type);
				return obj;
			}
		}

		private static void writeObject(Utf8JsonWriter writer, object obj, Type type, int depth)
		{
			var receiver = obj as ISerializationCallbackReceiver;
			if (receiver != null) receiver.OnBeforeSerialize();
			writer.WriteStartObject();
			foreach (var field in SerializedFields.of(type))
			{
				writer.WritePropertyName(field.Name);
				writeValue(writer, field.GetValue(obj), field.FieldType, depth + 1);
			}
			writer.WriteEndObject();
		}

		private static void writeValue(Utf8JsonWriter writer, object value, Type type, int depth)
		{
			if (type == typeof(string)) writer.WriteStringValue((string)value ?? "");
			else if (type == typeof(bool)) writer.WriteBooleanValue((bool)value);
			else if (type == typeof(float)) writer.WriteNumberValue((float)value);
			else if (type == typeof(double)) writer.WriteNumberValue((double)value);
			else if (type == typeof(ulong)) writer.WriteNumberValue((ulong)value);
			else if (type.IsEnum && Enum.GetUnderlyingType(type) == typeof(ulong)) writer.WriteNumberValue(Convert.ToUInt64(value));
			else if (type.IsPrimitive || type.IsEnum) writer.WriteNumberValue(Convert.ToInt64(value));
			else if (typeof(Object).IsAssignableFrom(type))
			{
				writer.WriteStartObject();
				// Every object reference is written with instanceID 0 here, whatever it points at;
				// Unity writes the instance ID of the referenced object.
				writer.WriteNumber("instanceID", 0);
				writer.WriteEndObject();
			}
			else if (type.IsArray || SerializedFields.isList(type))
			{
				var element = SerializedFields.elementType(type);
				writer.WriteStartArray();
				if (value != null)
				{
					foreach (var item in (IList)value) writeValue(writer, item, element, depth);
				}
				writer.WriteEndArray();
			}
			else if (value == null && depth > maxDepth)
			{
				writer.WriteStartObject();
				writer.WriteEndObject();
			}
			else
			{
				// A null object is written with its default values, as Unity does.
				writeObject(writer, value ?? SerializedFields.create(type), type, depth);
			}
		}

		private static void readObject(JsonElement element, object target, Type type)
		{
			if (element.ValueKind == JsonValueKind.Object)
			{
				foreach (var field in SerializedFields.of(type))
				{
					JsonElement value;
					if (typeof(Object).IsAssignableFrom(field.FieldType) || !element.TryGetProperty(field.Name, out value)) continue;
					field.SetValue(target, readValue(value, field.FieldType, field.GetValue(target)));
				}
			}
			var receiver = target as ISerializationCallbackReceiver;
			if (receiver != null) receiver.OnAfterDeserialize();
		}

		private static object readValue(JsonElement element, Type type, object current)
		{
			if (type == typeof(string))
			{
				if (element.ValueKind == JsonValueKind.String) return element.GetString();
				return element.ValueKind == JsonValueKind.Null ? current : element.GetRawText();
			}
			if (type == typeof(bool)) return element.ValueKind == JsonValueKind.True;
			if (type.IsEnum) return Enum.ToObject(type, readNumber(element, Enum.GetUnderlyingType(type)));
			if (type.IsPrimitive) return readNumber(element, type);
			if (type.IsArray || SerializedFields.isList(type))
			{
				var elementType = SerializedFields.elementType(type);
				var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elementType));
				if (element.ValueKind == JsonValueKind.Array)
				{
					foreach (var item in element.EnumerateArray()) list.Add(readValue(item, elementType, null));
				}
				if (!type.IsArray) return list;
				var array = Array.CreateInstance(elementType, list.Count);
				list.CopyTo(array, 0);
				return array;
			}
			if (element.ValueKind != JsonValueKind.Object) return current;
			var obj = current ?? SerializedFields.create(type);
			readObject(element, obj, type);
			return obj;
		}

		private static object readNumber(JsonElement element, Type type)
		{
			if (element.ValueKind != JsonValueKind.Number) return Activator.CreateInstance(type);
			string raw = element.GetRawText();
			if (type == typeof(float)) return float.Parse(raw, CultureInfo.InvariantCulture);
			if (type == typeof(double)) return double.Parse(raw, CultureInfo.InvariantCulture);
			decimal number = decimal.Parse(raw, NumberStyles.Float, CultureInfo.InvariantCulture);
			if (type == typeof(char)) return (char)number;
			return Convert.ChangeType(decimal.Truncate(number), type, CultureInfo.InvariantCulture);
		}
	}
}
