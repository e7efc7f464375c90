// Stand-in for UnityEngine.SerializeField and ISerializationCallbackReceiver, with Unity's rule of which fields are serialized.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute {}

	public interface ISerializationCallbackReceiver
	{
		void OnBeforeSerialize();
		void OnAfterDeserialize();
	}

	// Unity's serialization rule, shared by JsonUtility, Instantiate and the blank objects.
	internal static class SerializedFields
	{
		private static readonly Dictionary<Type, FieldInfo[]> _cache = new Dictionary<Type, FieldInfo[]>();

		// Public or [SerializeField] instance fields of a serializable type, not readonly or [NonSerialized], base classes first.
		internal static FieldInfo[] of(Type type)
		{
			FieldInfo[] fields;
			lock (_cache)
			{
				if (_cache.TryGetValue(type, out fields)) return fields;
			}
			var levels = new List<FieldInfo[]>();
			for (var t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
			{
				levels.Insert(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
			}
			var result = new List<FieldInfo>();
			foreach (var level in levels)
			{
				foreach (var field in level)
				{
					if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), false)) continue;
					if (isSerializable(field.FieldType, false)) result.Add(field);
				}
			}
			fields = result.ToArray();
			lock (_cache) _cache[type] = fields;
			return fields;
		}

		internal static bool isSerializable(Type type, bool inCollection)
		{
			if (type.IsPrimitive) return type != typeof(IntPtr) && type != typeof(UIntPtr);
			if (type == typeof(string) || type.IsEnum || typeof(Object).IsAssignableFrom(type)) return true;
			if (type.IsArray) return !inCollection && type.GetArrayRank() == 1 && isSerializable(type.GetElementType(), true);
			if (isList(type)) return !inCollection && isSerializable(type.GetGenericArguments()[0], true);
			return isPlain(type);
		}

		// A [Serializable] class or struct of the game or the engine (not a System collection, delegate or abstract class).
		internal static bool isPlain(Type type)
		{
			return type.IsDefined(typeof(SerializableAttribute), false)
				&& !type.IsAbstract && !type.IsInterface && !type.IsArray
				&& !typeof(Delegate).IsAssignableFrom(type)
				&& !typeof(Object).IsAssignableFrom(type)
				&& !(type.Namespace ?? "").StartsWith("System", StringComparison.Ordinal);
		}

		internal static bool isList(Type type)
		{
			return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
		}

		internal static Type elementType(Type type)
		{
			return type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
		}

		// With the parameterless constructor if there is one, else uninitialized.
		internal static object create(Type type)
		{
			if (type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
			{
				return Activator.CreateInstance(type, true);
			}
			return RuntimeHelpers.GetUninitializedObject(type);
		}
	}
}
