// Stand-in for UnityEngine.SceneManagement: a scene loads blank at the next frame boundary (see BlankObjects.scene).
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		private readonly string _name;

		internal Scene(string name) { _name = name; }

		public string name { get { return _name ?? ""; } }
	}

	public static class SceneManager
	{
		private static string _activeScene = "";
		private static readonly List<KeyValuePair<string, AsyncOperation>> _pending = new List<KeyValuePair<string, AsyncOperation>>();

		public static Scene GetActiveScene() { return new Scene(_activeScene); }

		// As in Unity, the scene is there from the next frame.
		public static void LoadScene(string sceneName) { LoadSceneAsync(sceneName); }

		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			var operation = new AsyncOperation();
			_pending.Add(new KeyValuePair<string, AsyncOperation>(sceneName, operation));
			return operation;
		}

		// Destroys the root objects not kept by DontDestroyOnLoad, then makes the new scene.
		internal static void loadPending()
		{
			while (_pending.Count > 0)
			{
				var load = _pending[0];
				_pending.RemoveAt(0);
				foreach (var root in PlayerLoop.rootObjects)
				{
					if (!root._keepOnLoad) PlayerLoop.destroyNow(root);
				}
				_activeScene = load.Key;
				BlankObjects.scene(load.Key);
				load.Value._done = true;
			}
		}

		internal static void reset()
		{
			_activeScene = "";
			_pending.Clear();
		}
	}
}
