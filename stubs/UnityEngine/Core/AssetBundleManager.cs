// Stand-in for the game's customised AssetBundleManager sample: no bundles are shipped; assets load as Resources does, levels as SceneManager does.
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace AssetBundles
{
	public static class Utility
	{
		public static string GetPlatformName() { return "Android"; }
	}

	public abstract class AssetBundleLoadOperation : IEnumerator
	{
		public object Current { get { return null; } }

		public bool MoveNext() { return !IsDone(); }

		public void Reset() {}

		public abstract bool IsDone();
	}

	public class AssetBundleLoadAssetOperation : AssetBundleLoadOperation
	{
		private readonly UnityEngine.Object _asset;
		private readonly int _readyFrame;

		internal AssetBundleLoadAssetOperation(UnityEngine.Object asset, int readyFrame)
		{
			_asset = asset;
			_readyFrame = readyFrame;
		}

		public override bool IsDone() { return Time.frameCount >= _readyFrame; }

		public T GetAsset<T>() where T : UnityEngine.Object { return _asset as T; }
	}

	public class AssetBundleLoadManifestOperation : AssetBundleLoadAssetOperation
	{
		internal AssetBundleLoadManifestOperation(int readyFrame) : base(null, readyFrame) {}
	}

	public class AssetBundleLoadLevelOperation : AssetBundleLoadOperation
	{
		private readonly AsyncOperation _operation;

		internal AssetBundleLoadLevelOperation(AsyncOperation operation) { _operation = operation; }

		public override bool IsDone() { return _operation.isDone; }
	}

	public static class AssetBundleManager
	{
		private static string _sourceDirectory = "";
		private static string[] _activeVariants = new string[0];

		public static string[] ActiveVariants
		{
			get { return _activeVariants; }
			set { _activeVariants = value; }
		}

		public static void SetSourceAssetBundleDirectory(string relativePath) { _sourceDirectory = relativePath; }

		public static void Destroy() { reset(); }

		// The manifest is ready in the next frame, or at once when not async.
		public static AssetBundleLoadManifestOperation Initialize(string manifestAssetBundleName, bool isAsync = true)
		{
			return new AssetBundleLoadManifestOperation(Time.frameCount + (isAsync ? 1 : 0));
		}

		public static UnityEngine.Object LoadAsset(string assetBundleName, string assetName, Type type)
		{
			return Resources.load(assetBundleName + ":", assetName, type);
		}

		public static AssetBundleLoadAssetOperation LoadAssetAsync(string assetBundleName, string assetName, Type type)
		{
			return new AssetBundleLoadAssetOperation(LoadAsset(assetBundleName, assetName, type), Time.frameCount + 1);
		}

		/// <summary>
		/// isAdditive is ignored, so the level always replaces the scene; the sample loads
		/// additively when asked.
		/// </summary>
		public static void LoadLevel(string assetBundleName, string levelName, bool isAdditive)
		{
			SceneManager.LoadScene(levelName);
		}

		public static AssetBundleLoadOperation LoadLevelAsync(string assetBundleName, string levelName, bool isAdditive)
		{
			return new AssetBundleLoadLevelOperation(SceneManager.LoadSceneAsync(levelName));
		}

		internal static void reset()
		{
			_sourceDirectory = "";
			_activeVariants = new string[0];
		}
	}
}
