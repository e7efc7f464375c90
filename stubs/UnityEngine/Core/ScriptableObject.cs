// Stand-in for UnityEngine.ScriptableObject: a data asset; Awake and OnEnable are sent when it is created.
using System;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

		public static ScriptableObject CreateInstance(Type type)
		{
			if (type.IsAbstract) return null;
			var instance = (ScriptableObject)SerializedFields.create(type);
			wake(instance);
			return instance;
		}

		internal static void wake(ScriptableObject instance)
		{
			PlayerLoop.send(instance, "Awake");
			PlayerLoop.send(instance, "OnEnable");
		}
	}
}
