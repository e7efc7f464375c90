/*
 * A per-type singleton for MonoBehaviours. The first instance access finds an existing object of
 * type T, or else creates a named GameObject carrying it, and caches it under a shared lock. Once
 * the application is quitting, or the cached instance itself is destroyed, instance returns null
 * from then on instead of creating a new one.
 */
using UnityEngine;

public abstract class SingletonGameObject<T> : MonoBehaviour where T : SingletonGameObject<T>
{
	//--------------------------------------------------------------------------------
	// Singleton implementation.
	//--------------------------------------------------------------------------------
	private static readonly object _lock = new object();
	private static T _instance = null;
	//--------------------------------------------------------------------------------
	private static bool _isQuitting = false;

	//--------------------------------------------------------------------------------
	// For accerrors.
	//--------------------------------------------------------------------------------
	public static T instance
	{
		get
		{
			lock(_lock) {
				// The flag is never cleared, so no instance is created again once it is set.
				if(_isQuitting) { return null; }

				if(_instance == null) {
					_instance = FindObjectOfType<T>();
					if(_instance == null) {
						var type = typeof(T);
						var go = new GameObject("[Singleton] " + type.FullName);
						_instance = go.AddComponent<T>();
					}
				}
				return _instance;
			}
		}
	}
	//--------------------------------------------------------------------------------
	public static T rawInstance				{ get { lock(_lock) { return _instance; } } }

	//--------------------------------------------------------------------------------
	// For methods.
	//--------------------------------------------------------------------------------
	public static T getInstance()			{ return instance; }

	//--------------------------------------------------------------------------------
	public static bool destroy()
	{
		lock(_lock) {
			if(_instance != null) {
				// Destroys the component only, leaving its GameObject; the cached reference is
				// cleared right away.
				Destroy(_instance);
				_instance = null;
				return true;
			} else {
				return false;
			}
		}
	}

	//--------------------------------------------------------------------------------
	// Life cycle.
	//--------------------------------------------------------------------------------
	protected virtual void Awake()
	{
		// Keeps the object across scene loads.
		DontDestroyOnLoad(this);
	}
	//--------------------------------------------------------------------------------
	protected virtual void OnApplicationQuit()
	{
		lock(_lock)
		{
			_isQuitting = true;
		}
	}
	//--------------------------------------------------------------------------------
	protected virtual void OnDestroy()
	{
		lock(_lock) {
			// Only the cached instance sets the flag; destroying a second copy does not.
			if(_instance == this) {
				_isQuitting = true;
			}
		}
	}
}
