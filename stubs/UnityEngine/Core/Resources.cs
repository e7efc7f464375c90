// Stand-in for UnityEngine.Resources: TextAssets from the files under <app>/Resources/, a blank asset for a path with no file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		// Loaded assets by kind and path, so a path loads the same asset each time.
		private static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>();

		internal static string root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		public static Object Load(string path, Type systemTypeInstance) { return load("", path, systemTypeInstance); }

		public static T[] LoadAll<T>(string path) where T : Object
		{
			var result = new List<T>();
			string folder = Path.Combine(root, path);
			if (!Directory.Exists(folder) || !typeof(T).IsAssignableFrom(typeof(TextAsset))) return result.ToArray();
			foreach (var file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
			{
				string relative = Path.GetRelativePath(root, file).Replace(Path.DirectorySeparatorChar, '/');
				relative = relative.Substring(0, relative.Length - Path.GetExtension(relative).Length);
				result.Add((T)load("", relative, typeof(TextAsset)));
			}
			return result.ToArray();
		}

		public static ResourceRequest LoadAsync<T>(string path) where T : Object
		{
			return new ResourceRequest { _asset = Load(path, typeof(T)), _readyFrame = Time.frameCount + 1 };
		}

		// Assets stay cached; the operation is done in the next frame.
		public static AsyncOperation UnloadUnusedAssets() { return AsyncOperation.nextFrame(); }

		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (var key in _cache.Where(p => ReferenceEquals(p.Value, assetToUnload)).Select(p => p.Key).ToList()) _cache.Remove(key);
		}

		public static T GetBuiltinResource<T>(string path) where T : Object { return (T)blank("builtin:", path, typeof(T)); }

		internal static void reset()
		{
			foreach (var asset in _cache.Values) PlayerLoop.markDestroyed(asset);
			_cache.Clear();
		}

		// The file's TextAsset if there is a file at path, else a blank asset of the type.
		internal static Object load(string keyPrefix, string path, Type type)
		{
			string file = findFile(path);
			if (file != null && type.IsAssignableFrom(typeof(TextAsset)))
			{
				return cached(keyPrefix + "TextAsset|" + path, () => new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) });
			}
			// A ScriptableObject asset file names its class on an "m_Script: Name" line, as a Unity .asset does; its fields are blank.
			if (file != null && type.IsAssignableFrom(typeof(ScriptableObject)))
			{
				string script = scripts(file).FirstOrDefault();
				var named = script == null ? null : BlankObjects.findType(script, typeof(ScriptableObject), true);
				if (named != null) return cached(keyPrefix + "Script|" + path, () => BlankObjects.asset(named, assetName(path), new List<Type>()));
			}
			// A prefab file names each of its components' classes on an "m_Script: Name" line; each is filled blank.
			if (file != null && file.EndsWith(".prefab", StringComparison.Ordinal) && (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)))
			{
				var prefab = (GameObject)cached(keyPrefix + "Prefab|" + path, () => BlankObjects.prefab(assetName(path), scripts(file).Select(s => BlankObjects.findType(s, typeof(Component), true)).Where(t => t != null)));
				return type == typeof(GameObject) ? prefab : prefab.GetComponent(type);
			}
			return blank(keyPrefix, path, type);
		}

		// The class names on a file's "m_Script: Name" lines.
		private static IEnumerable<string> scripts(string file)
		{
			return File.ReadAllLines(file).Select(l => l.Trim()).Where(l => l.StartsWith("m_Script:", StringComparison.Ordinal)).Select(l => l.Substring(9).Trim());
		}

		// A blank prefab for GameObject and component types (the component added on demand), else a blank asset; null for abstract types.
		private static Object blank(string keyPrefix, string path, Type type)
		{
			if (type.IsAbstract) return null;
			string name = assetName(path);
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				var prefab = (GameObject)cached(keyPrefix + "GameObject|" + path, () => new GameObject(name, true));
				return type == typeof(GameObject) ? prefab : prefab.GetComponent(type);
			}
			return cached(keyPrefix + type.FullName + "|" + path, () => BlankObjects.asset(type, name, new List<Type>()));
		}

		private static Object cached(string key, Func<Object> create)
		{
			Object asset;
			if (!_cache.TryGetValue(key, out asset)) _cache[key] = asset = create();
			return asset;
		}

		private static string findFile(string path)
		{
			string full = Path.Combine(root, path);
			if (File.Exists(full)) return full;
			string folder = Path.GetDirectoryName(full);
			if (!Directory.Exists(folder)) return null;
			return Directory.GetFiles(folder, Path.GetFileName(full) + ".*")
				.Where(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(full) && !f.EndsWith(".meta", StringComparison.Ordinal))
				.OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault();
		}

		// The file name without folder and extension, as Unity names assets.
		private static string assetName(string path)
		{
			string name = path.Substring(path.LastIndexOf('/') + 1);
			int dot = name.LastIndexOf('.');
			return dot > 0 ? name.Substring(0, dot) : name;
		}
	}
}
