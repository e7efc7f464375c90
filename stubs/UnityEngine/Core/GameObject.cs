// Stand-in for UnityEngine.GameObject: active state, components and (through its Transform) the hierarchy.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> _components = new List<Component>();
		internal bool _activeSelf = true;
		// Part of a blank prefab: kept out of the scene, never woken, and it adds a component it is asked for.
		internal readonly bool _isAsset;
		// Made blank for a scene's or prefab's missing content: like a blank prefab, it adds a component it is asked for.
		internal bool _blank;
		internal bool _keepOnLoad;
		private readonly Transform _transform;

		public GameObject() : this("New Game Object") {}

		public GameObject(string name) : this(name, false) {}

		internal GameObject(string name, bool isAsset)
		{
			this.name = name;
			_isAsset = isAsset;
			// Every object has a RectTransform, so GetComponent<RectTransform>() always finds one.
			_transform = new RectTransform();
			_transform._gameObject = this;
			_components.Add(_transform);
			if (!isAsset) PlayerLoop.register(this);
		}

		public Transform transform { get { return _transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeInHierarchy { get { return !_isAsset && activeChain; } }

		// Active here and in every parent, whether in the scene or in a prefab.
		internal bool activeChain
		{
			get
			{
				for (var t = _transform; !ReferenceEquals(t, null); t = t._parent)
				{
					if (!t._gameObject._activeSelf) return false;
				}
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (_activeSelf == value) return;
			bool was = activeInHierarchy;
			_activeSelf = value;
			if (was != activeInHierarchy) PlayerLoop.activationChanged(this, !was);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType)
		{
			int first = _components.Count;
			var component = addSilently(componentType);
			if (activeInHierarchy)
			{
				for (int i = first; i < _components.Count; i++) PlayerLoop.wake(_components[i]);
			}
			return component;
		}

		// Adds the component (and the ones it requires) without any message.
		internal Component addSilently(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type)) return _transform;
			if (type.IsAbstract)
			{
				Debug.LogError("Cannot add component of abstract type " + type.Name);
				return null;
			}
			foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (require.m_Type0 != null && find(require.m_Type0) == null) addSilently(require.m_Type0);
			}
			var component = (Component)Activator.CreateInstance(type, true);
			component._gameObject = this;
			_components.Add(component);
			return component;
		}

		internal Component find(Type type)
		{
			foreach (var component in _components)
			{
				if (!component._destroyed && type.IsInstanceOfType(component)) return component;
			}
			return null;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			var found = find(type);
			if (found == null && (_isAsset || _blank) && !type.IsAbstract && typeof(Component).IsAssignableFrom(type))
			{
				int first = _components.Count;
				found = BlankObjects.addFilled(this, type);
				if (activeInHierarchy)
				{
					for (int i = first; i < _components.Count; i++) PlayerLoop.wake(_components[i]);
				}
			}
			return found;
		}

		public T[] GetComponents<T>()
		{
			var result = new List<T>();
			foreach (var component in _components)
			{
				if (component is T found && !component._destroyed) result.Add(found);
			}
			return result.ToArray();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			var result = new List<T>();
			collect(includeInactive, result);
			return result.Count > 0 ? result[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var result = new List<T>();
			collect(includeInactive, result);
			return result.ToArray();
		}

		private void collect<T>(bool includeInactive, List<T> result)
		{
			if (!includeInactive && !activeChain) return;
			foreach (var component in _components)
			{
				if (component is T found && !component._destroyed) result.Add(found);
			}
			foreach (var child in _transform._children) child._gameObject.collect(includeInactive, result);
		}
	}
}
