// Stand-in for the missing scenes, prefabs and assets: blank objects whose serialized references are filled with blank objects.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	internal static class BlankObjects
	{
		private static readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();
		private static bool _loadedAll;
		// The shipped prefab files' paths under Resources by name, read once.
		private static Dictionary<string, string> _prefabFiles;

		// While a scene is filled, its name: a field of type [Abstract]Y holds the scene's own subclass <name>Y if there is one
		// (the Town's UI controller is a TownUIController), as the scene's content did.
		private static string _sceneName;

		// One GameObject named after the scene holding the component class <name>Scene, woken once filled.
		internal static GameObject scene(string sceneName)
		{
			_sceneName = sceneName;
			var go = new GameObject(sceneName);
			go._activeSelf = false;
			go._blank = true;
			var type = findType(sceneName + "Scene", typeof(MonoBehaviour), true);
			if (type != null)
			{
				addFilled(go, type);
			}
			else
			{
				Debug.LogWarning("No scene class " + sceneName + "Scene");
			}
			_sceneName = null;
			go.SetActive(true);
			return go;
		}

		// A blank asset of a type that is neither GameObject nor component; a ScriptableObject takes the subclass named like the asset, if any.
		internal static Object asset(Type type, string name, List<Type> path)
		{
			if (typeof(ScriptableObject).IsAssignableFrom(type))
			{
				var named = findType(name, type, false);
				if (named != null) type = named;
			}
			var asset = (Object)SerializedFields.create(type);
			asset.name = name;
			var scriptable = asset as ScriptableObject;
			if (!ReferenceEquals(scriptable, null))
			{
				path.Add(type);
				fill(scriptable, null, path);
				path.RemoveAt(path.Count - 1);
				var receiver = scriptable as ISerializationCallbackReceiver;
				if (receiver != null) receiver.OnAfterDeserialize();
				ScriptableObject.wake(scriptable);
			}
			return asset;
		}

		// Fills each null serialized field; path holds the types being filled, to stop at a type already on it.
		internal static void fill(object target, GameObject owner, List<Type> path)
		{
			foreach (var field in SerializedFields.of(target.GetType()))
			{
				var type = field.FieldType;
				var value = field.GetValue(target);
				if (value == null)
				{
					value = make(type, field.Name, owner, path);
					if (value != null) field.SetValue(target, value);
				}
				else if (SerializedFields.isPlain(type) && !path.Contains(type))
				{
					path.Add(type);
					fill(value, owner, path);
					path.RemoveAt(path.Count - 1);
					// A struct is filled in its boxed copy, which goes back into the field.
					if (type.IsValueType) field.SetValue(target, value);
				}
			}
		}

		private static object make(Type type, string name, GameObject owner, List<Type> path)
		{
			if (type == typeof(string)) return "";
			if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
			if (SerializedFields.isList(type)) return Activator.CreateInstance(type);
			if (type.IsAbstract || path.Contains(type)) return null;
			if (type == typeof(GameObject)) return child(owner, name);
			if (typeof(Component).IsAssignableFrom(type))
			{
				if (_sceneName != null)
				{
					var scened = findType(_sceneName + (type.Name.StartsWith("Abstract") ? type.Name.Substring(8) : type.Name), type, false);
					if (scened != null && !path.Contains(scened)) type = scened;
				}
				if (name.EndsWith("Prefab", StringComparison.Ordinal) || isDialog(type)) return prefab(type);
				var go = child(owner, name);
				int first = go._components.Count;
				var component = go.addSilently(type);
				path.Add(type);
				for (int i = first; i < go._components.Count; i++) fill(go._components[i], go, path);
				path.RemoveAt(path.Count - 1);
				return component;
			}
			if (typeof(Object).IsAssignableFrom(type)) return asset(type, name, path);
			if (!SerializedFields.isPlain(type) || type.IsValueType) return null;
			var obj = SerializedFields.create(type);
			path.Add(type);
			fill(obj, owner, path);
			path.RemoveAt(path.Count - 1);
			return obj;
		}

		// A prefab kept out of the scene for a prefab field: the prefab file named after the type where one ships, else a blank prefab holding it.
		private static Component prefab(Type type)
		{
			if (_prefabFiles == null)
			{
				_prefabFiles = new Dictionary<string, string>();
				if (Directory.Exists(Resources.root))
				{
					foreach (var file in Directory.EnumerateFiles(Resources.root, "*.prefab", SearchOption.AllDirectories))
					{
						_prefabFiles[Path.GetFileNameWithoutExtension(file)] = Path.GetRelativePath(Resources.root, file).Replace(Path.DirectorySeparatorChar, '/');
					}
				}
			}
			string path;
			if (_prefabFiles.TryGetValue(type.Name, out path)) return (Component)Resources.load("", path, type);
			return prefab(type.Name, new[] { type }).find(type);
		}

		// A prefab holding components of the types, each filled blank.
		internal static GameObject prefab(string name, IEnumerable<Type> types)
		{
			var go = new GameObject(name, true);
			foreach (var type in types) addFilled(go, type);
			return go;
		}

		// Adds the component, and the ones it requires, each filled blank, without messages.
		internal static Component addFilled(GameObject go, Type type)
		{
			int first = go._components.Count;
			var component = go.addSilently(type);
			for (int i = first; i < go._components.Count; i++) fill(go._components[i], go, new List<Type> { go._components[i].GetType() });
			return component;
		}

		// Dialogs are always prefabs: a class derived from the game's AbstractDialog.
		private static bool isDialog(Type type)
		{
			for (var t = type; t != null; t = t.BaseType)
			{
				if (t.Name == "AbstractDialog") return true;
			}
			return false;
		}

		// A child of owner, built without messages (its root is not awake yet); without owner, a blank prefab.
		private static GameObject child(GameObject owner, string name)
		{
			if (ReferenceEquals(owner, null)) return new GameObject(name, true);
			var go = new GameObject(name, owner._isAsset);
			go._blank = true;
			go.transform._parent = owner.transform;
			owner.transform._children.Add(go.transform);
			return go;
		}

		// A type by simple name deriving from baseType, in the loaded assemblies (or else, with loadApp, in the app's).
		internal static Type findType(string name, Type baseType, bool loadApp)
		{
			string key = baseType.FullName + "|" + name;
			Type found;
			if (_types.TryGetValue(key, out found)) return found;
			found = search(name, baseType);
			if (found == null && loadApp && !_loadedAll)
			{
				_loadedAll = true;
				foreach (var file in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
				{
					try { Assembly.Load(AssemblyName.GetAssemblyName(file)); }
					catch (Exception) {}
				}
				found = search(name, baseType);
			}
			_types[key] = found;
			return found;
		}

		private static Type search(string name, Type baseType)
		{
			foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = assembly.GetTypes(); }
				catch (ReflectionTypeLoadException e) { types = e.Types; }
				foreach (var type in types)
				{
					if (type != null && type.Name == name && !type.IsAbstract && baseType.IsAssignableFrom(type)) return type;
				}
			}
			return null;
		}
	}
}
