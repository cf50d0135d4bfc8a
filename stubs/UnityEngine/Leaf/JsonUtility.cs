// Stand-in for Unity's UnityEngine.JsonUtility with Unity's rules: the public fields and [SerializeField] private
// fields (not static, readonly or [NonSerialized]) of [Serializable] classes and structs, base class fields first;
// strings, bools, numbers, enums (as numbers), arrays and List<T> of those; no properties, no dictionaries.
// A null string is written as "" and a null nested object as a blank one. Reading keeps the values of fields the
// JSON does not name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
	public static class JsonUtility
	{
		const int MaxDepth = 10;

		/// <summary>
		/// Unity also has ToJson(obj, prettyPrint) for indented output; this stub writes compact
		/// JSON only.
		/// </summary>
		public static string ToJson(object obj)
		{
			if (obj == null)
				return "";
			using (MemoryStream stream = new MemoryStream())
			{
				using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
					WriteObject(writer, obj, obj.GetType(), 0);
				return System.Text.Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		public static T FromJson<T>(string json)
		{
			if (string.IsNullOrEmpty(json))
				return default(T);
			// Unity's FromJson throws an ArgumentException for types derived from
			// UnityEngine.Object, such as MonoBehaviour or ScriptableObject; this stub builds one
			// anyway and fills its fields.
			object obj = Create(typeof(T));
			FromJsonOverwrite(json, obj);
			return (T)obj;
		}

		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			if (string.IsNullOrEmpty(json) || objectToOverwrite == null)
				return;
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json))
					ReadObject(doc.RootElement, objectToOverwrite, objectToOverwrite.GetType());
			}
			catch (JsonException e)
			{
				throw new ArgumentException("JSON parse error: " + e.Message, e);
			}
		}

		static object Create(Type type)
		{
			if (type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				return Activator.CreateInstance(type, true);
			return RuntimeHelpers.GetUninitializedObject(type);
		}

		static List<FieldInfo> Fields(Type type)
		{
			List<FieldInfo> fields = new List<FieldInfo>();
			if (type.BaseType != null && type.BaseType != typeof(object) && type.BaseType != typeof(ValueType))
				fields.AddRange(Fields(type.BaseType));
			foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && Serializable(f.FieldType, true))
					fields.Add(f);
			return fields;
		}

		static Type ElementType(Type type)
		{
			if (type.IsArray && type.GetArrayRank() == 1)
				return type.GetElementType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
				return type.GetGenericArguments()[0];
			return null;
		}

		static bool Serializable(Type type, bool allowCollection)
		{
			if (type == typeof(string) || type.IsEnum || (type.IsPrimitive && type != typeof(IntPtr) && type != typeof(UIntPtr)))
				return true;
			Type element = ElementType(type);
			if (element != null)
				return allowCollection && Serializable(element, false);
			// Unity writes a field holding a UnityEngine.Object as an instance ID; this stub
			// leaves such fields out when writing and when reading.
			if (type.IsAbstract || type.IsInterface || type.IsGenericType || typeof(Object).IsAssignableFrom(type)
				|| typeof(Delegate).IsAssignableFrom(type) || typeof(IEnumerable).IsAssignableFrom(type))
				return false;
			return type.IsDefined(typeof(SerializableAttribute), false) || (type.IsValueType && type.Assembly == typeof(JsonUtility).Assembly);
		}

		static void WriteObject(Utf8JsonWriter writer, object obj, Type type, int depth)
		{
			writer.WriteStartObject();
			if (depth <= MaxDepth)
				foreach (FieldInfo f in Fields(type))
				{
					writer.WritePropertyName(f.Name);
					WriteValue(writer, f.GetValue(obj), f.FieldType, depth + 1);
				}
			writer.WriteEndObject();
		}

		static void WriteValue(Utf8JsonWriter writer, object value, Type type, int depth)
		{
			Type element = ElementType(type);
			if (type == typeof(string))
				writer.WriteStringValue((string)value ?? "");
			else if (type == typeof(bool))
				writer.WriteBooleanValue((bool)value);
			else if (type == typeof(float))
				writer.WriteNumberValue((float)value);
			else if (type == typeof(double))
				writer.WriteNumberValue((double)value);
			else if (type.IsEnum || type.IsPrimitive)
				writer.WriteNumberValue(Convert.ToDecimal(value));
			else if (element != null)
			{
				writer.WriteStartArray();
				if (value != null)
					foreach (object item in (IEnumerable)value)
						WriteValue(writer, item, element, depth);
				writer.WriteEndArray();
			}
			else
				WriteObject(writer, value ?? Create(type), type, depth);
		}

		static void ReadObject(JsonElement json, object target, Type type)
		{
			if (json.ValueKind != JsonValueKind.Object)
				return;
			foreach (FieldInfo f in Fields(type))
			{
				JsonElement value;
				if (json.TryGetProperty(f.Name, out value))
					f.SetValue(target, ReadValue(value, f.FieldType, f.GetValue(target)));
			}
		}

		// A value of the wrong kind leaves the field as it was.
		static object ReadValue(JsonElement json, Type type, object existing)
		{
			Type element = ElementType(type);
			switch (json.ValueKind)
			{
				case JsonValueKind.String:
					return type == typeof(string) ? json.GetString() : existing;
				case JsonValueKind.True:
				case JsonValueKind.False:
					return type == typeof(bool) ? json.GetBoolean() : existing;
				case JsonValueKind.Number:
					if (type.IsEnum)
						return Enum.ToObject(type, (long)json.GetDouble());
					if (!type.IsPrimitive || type == typeof(bool))
						return existing;
					try
					{
						return type == typeof(float) || type == typeof(double)
							? Convert.ChangeType(json.GetDouble(), type)
							: Convert.ChangeType(json.GetDecimal(), type);
					}
					catch (OverflowException)
					{
						return existing;
					}
				case JsonValueKind.Array:
					if (element == null)
						return existing;
					bool composite = !(element == typeof(string) || element.IsPrimitive || element.IsEnum);
					IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
					foreach (JsonElement item in json.EnumerateArray())
						list.Add(ReadValue(item, element, composite ? Create(element) : Default(element)));
					if (!type.IsArray)
						return list;
					Array array = Array.CreateInstance(element, list.Count);
					list.CopyTo(array, 0);
					return array;
				case JsonValueKind.Object:
					if (element != null || type == typeof(string) || type.IsPrimitive || type.IsEnum)
						return existing;
					object obj = existing ?? Create(type);
					ReadObject(json, obj, type);
					return obj;
				default:
					return existing;
			}
		}

		static object Default(Type type)
		{
			if (type == typeof(string))
				return "";
			return type.IsValueType ? Activator.CreateInstance(type) : null;
		}
	}
}
