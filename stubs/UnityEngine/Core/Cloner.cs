// Stand-in for Unity's Instantiate: copies a GameObject hierarchy with its components' serialized fields, then wakes the copy.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	internal static class Cloner
	{
		internal static Object instantiate(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var component = original as Component;
			var source = !ReferenceEquals(component, null) ? component.gameObject : original as GameObject;
			if (ReferenceEquals(source, null))
			{
				// Anything that is not on a GameObject is copied member by member here, so its
				// lists and other reference-type fields stay shared with the original; Unity's
				// Instantiate of a ScriptableObject copies its serialized fields instead.
				var copy = original.cloneShallow();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			var clone = copyTree(source, null, map);
			clone.name = source.name + "(Clone)";
			foreach (var pair in map)
			{
				if (pair.Key is Component && !(pair.Key is Transform)) copyFields(pair.Key, pair.Value, pair.Key.GetType(), map);
			}
			if (place)
			{
				clone.transform.localPosition = position;
				clone.transform.localRotation = rotation;
			}
			clone.SetActive(source._activeSelf);
			return !ReferenceEquals(component, null) ? map[component] : clone;
		}

		// New objects and components for the hierarchy; the root stays inactive until its fields are copied.
		private static GameObject copyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(source.name);
			copy._blank = source._blank || source._isAsset;
			copy._activeSelf = !ReferenceEquals(parent, null) && source._activeSelf;
			copy.transform.copyFrom(source.transform);
			map[source] = copy;
			map[source.transform] = copy.transform;
			if (!ReferenceEquals(parent, null))
			{
				copy.transform._parent = parent;
				parent._children.Add(copy.transform);
			}
			foreach (var component in source._components)
			{
				if (component is Transform || component._destroyed) continue;
				var added = (Component)Activator.CreateInstance(component.GetType(), true);
				added._gameObject = copy;
				copy._components.Add(added);
				map[component] = added;
			}
			foreach (var child in source.transform._children) copyTree(child.gameObject, copy.transform, map);
			return copy;
		}

		// The serialized fields, as Unity's serialization copies them (with its callbacks on both sides).
		private static void copyFields(object source, object target, Type type, Dictionary<Object, Object> map)
		{
			var before = source as ISerializationCallbackReceiver;
			if (before != null) before.OnBeforeSerialize();
			foreach (var field in SerializedFields.of(type)) field.SetValue(target, copyValue(field.GetValue(source), field.FieldType, map));
			var behaviour = source as Behaviour;
			if (!ReferenceEquals(behaviour, null)) ((Behaviour)target)._enabled = behaviour._enabled;
			var after = target as ISerializationCallbackReceiver;
			if (after != null) after.OnAfterDeserialize();
		}

		// References into the copied hierarchy point at the copies; lists, arrays and serializable classes are copied.
		private static object copyValue(object value, Type type, Dictionary<Object, Object> map)
		{
			if (value == null) return null;
			if (value is Object obj)
			{
				Object mapped;
				return map.TryGetValue(obj, out mapped) ? mapped : obj;
			}
			if (type.IsArray)
			{
				var element = type.GetElementType();
				var array = (Array)value;
				var copy = Array.CreateInstance(element, array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(copyValue(array.GetValue(i), element, map), i);
				return copy;
			}
			if (SerializedFields.isList(type))
			{
				var element = SerializedFields.elementType(type);
				var copy = (IList)Activator.CreateInstance(type);
				foreach (var item in (IList)value) copy.Add(copyValue(item, element, map));
				return copy;
			}
			if (type.IsValueType || type == typeof(string)) return value;
			var instance = SerializedFields.create(type);
			copyFields(value, instance, type, map);
			return instance;
		}
	}
}
