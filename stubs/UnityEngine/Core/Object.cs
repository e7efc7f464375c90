// Stand-in for UnityEngine.Object: names, Instantiate, deferred Destroy and Unity's rule that a destroyed object equals null.
using System;

namespace UnityEngine
{
	public class Object
	{
		private static int _lastInstanceId;

		private int _instanceId = ++_lastInstanceId;
		private string _name = "";
		internal bool _destroyed;

		public string name
		{
			get { return getName(); }
			set { setName(value); }
		}

		internal virtual string getName() { return _name; }
		internal virtual void setName(string value) { _name = value; }

		// A shallow copy with its own identity (Instantiate of a plain asset).
		internal Object cloneShallow()
		{
			var copy = (Object)MemberwiseClone();
			copy._instanceId = ++_lastInstanceId;
			copy._destroyed = false;
			return copy;
		}

		private static bool isNull(Object o) { return ReferenceEquals(o, null) || o._destroyed; }

		private static bool same(Object x, Object y)
		{
			bool xNull = isNull(x), yNull = isNull(y);
			if (xNull || yNull) return xNull && yNull;
			return ReferenceEquals(x, y);
		}

		public static bool operator ==(Object x, Object y) { return same(x, y); }
		public static bool operator !=(Object x, Object y) { return !same(x, y); }
		public static implicit operator bool(Object exists) { return !isNull(exists); }

		public override bool Equals(object other)
		{
			if (other != null && !(other is Object)) return false;
			return same(this, (Object)other);
		}

		public override int GetHashCode() { return _instanceId; }

		public override string ToString() { return isNull(this) ? "null" : name + " (" + GetType().FullName + ")"; }

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Cloner.instantiate(original, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.instantiate(original, true, position, rotation);
		}

		// The object goes at the end of the frame.
		public static void Destroy(Object obj) { PlayerLoop.destroyLater(obj); }

		public static void DestroyImmediate(Object obj) { PlayerLoop.destroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			var component = target as Component;
			var go = !ReferenceEquals(component, null) ? component.gameObject : target as GameObject;
			if (isNull(go)) return;
			if (!ReferenceEquals(go.transform._parent, null))
			{
				Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
				return;
			}
			go._keepOnLoad = true;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (var go in PlayerLoop._objects)
			{
				if (go._destroyed || !go.activeInHierarchy) continue;
				foreach (var component in go._components)
				{
					if (component is T found && !component._destroyed) return found;
				}
			}
			return null;
		}
	}
}
