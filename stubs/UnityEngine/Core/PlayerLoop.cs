// Stand-in for the Unity player's frame loop (an API of this stand-in, driven by the player program and the tests):
// life-cycle messages, coroutines, scene loads and deferred destroys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;
using AssetBundles;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		private const int waitFrame = 0, waitSeconds = 1, waitEndOfFrame = 2, waitOperation = 3, waitCoroutine = 4;

		// Every GameObject in the scene (blank prefabs are not).
		internal static readonly List<GameObject> _objects = new List<GameObject>();
		// Every woken Behaviour, in waking order; destroyed ones are dropped at the end of a frame.
		private static readonly List<Behaviour> _behaviours = new List<Behaviour>();
		private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
		private static readonly List<Object> _destroyQueue = new List<Object>();
		// Game time summed in double, so it does not drift over long runs.
		private static double _time;
		private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> _messages = new Dictionary<Type, Dictionary<string, MethodInfo>>();

		// Exceptions thrown by messages and coroutines (printed and then carried on, as Unity does).
		public static readonly List<Exception> exceptions = new List<Exception>();

		// The GameObjects without a parent, in creation order (the scene's and the DontDestroyOnLoad ones).
		public static GameObject[] rootObjects
		{
			get { return _objects.FindAll(o => ReferenceEquals(o.transform._parent, null)).ToArray(); }
		}

		// One frame: scene loads, Start, Update, coroutines, LateUpdate, destroys, end of frame.
		public static void step()
		{
			// Each frame advances game time by a fixed step of 1/targetFrameRate, or 1/30 when
			// that is unset: 60 gives about 0.0167 s and 30 gives about 0.0333 s. Unity measures
			// the real time between frames instead.
			float delta = 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 30);
			Time.frameCount++;
			Time.deltaTime = delta;
			Time.smoothDeltaTime = delta;
			_time += delta;
			Time.time = (float)_time;

			SceneManager.loadPending();
			for (int i = 0; i < _behaviours.Count; i++)
			{
				var behaviour = _behaviours[i];
				if (!behaviour._started && behaviour._enableSent && !behaviour._destroyed)
				{
					behaviour._started = true;
					send(behaviour, "Start");
				}
			}
			// No FixedUpdate is ever sent here; Unity calls it on its fixed time step before
			// Update.
			sendToStarted("Update");
			resume(false);
			sendToStarted("LateUpdate");
			destroyQueued();
			resume(true);
			destroyQueued();
			_behaviours.RemoveAll(b => b._destroyed);
		}

		public static void run(int frames)
		{
			for (int i = 0; i < frames; i++) step();
		}

		public static void quit()
		{
			foreach (var behaviour in _behaviours.ToArray())
			{
				if (!behaviour._destroyed) send(behaviour, "OnApplicationQuit");
			}
		}

		// Drops every object without messages and clears the engine's static state (for tests).
		public static void reset()
		{
			foreach (var go in _objects) markDestroyed(go);
			foreach (var coroutine in _coroutines) coroutine._stopped = true;
			_objects.Clear();
			_behaviours.Clear();
			_coroutines.Clear();
			_destroyQueue.Clear();
			exceptions.Clear();
			_time = 0.0;
			Time.time = 0f;
			Time.deltaTime = 0f;
			Time.smoothDeltaTime = 0f;
			Time.frameCount = 0;
			Application.targetFrameRate = -1;
			Debug._logger.logEnabled = true;
			SceneManager.reset();
			Resources.reset();
			PlayerPrefs.reset();
			AssetBundleManager.reset();
		}

		internal static void markDestroyed(Object obj)
		{
			obj._destroyed = true;
			var go = obj as GameObject;
			if (ReferenceEquals(go, null)) return;
			foreach (var component in go._components) component._destroyed = true;
			foreach (var child in go.transform._children) markDestroyed(child.gameObject);
		}

		internal static void register(GameObject go) { _objects.Add(go); }

		private static void sendToStarted(string message)
		{
			int count = _behaviours.Count;
			for (int i = 0; i < count; i++)
			{
				var behaviour = _behaviours[i];
				if (behaviour._started && behaviour._enableSent && !behaviour._destroyed) send(behaviour, message);
			}
		}

		//----- Messages.

		// Calls the most derived parameterless method of that name, whatever its access.
		internal static void send(object target, string message)
		{
			var method = findMessage(target.GetType(), message);
			if (method == null) return;
			try
			{
				method.Invoke(target, null);
			}
			catch (TargetInvocationException e)
			{
				report(e.InnerException);
			}
		}

		private static MethodInfo findMessage(Type type, string message)
		{
			Dictionary<string, MethodInfo> methods;
			if (!_messages.TryGetValue(type, out methods)) _messages[type] = methods = new Dictionary<string, MethodInfo>();
			MethodInfo method;
			if (methods.TryGetValue(message, out method)) return method;
			for (var t = type; method == null && t != null && t != typeof(Object); t = t.BaseType)
			{
				method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			}
			methods[message] = method;
			return method;
		}

		internal static void report(Exception e)
		{
			exceptions.Add(e);
			Console.Error.WriteLine(e);
		}

		//----- Activation.

		// Awake once, then OnEnable if enabled and still active.
		internal static void wake(Component component)
		{
			if (component._destroyed) return;
			var behaviour = component as Behaviour;
			if (ReferenceEquals(behaviour, null))
			{
				component._awoken = true;
				return;
			}
			if (!behaviour._awoken)
			{
				behaviour._awoken = true;
				_behaviours.Add(behaviour);
				send(behaviour, "Awake");
			}
			if (behaviour._enabled && !behaviour._enableSent && !behaviour._destroyed && behaviour.gameObject.activeInHierarchy)
			{
				behaviour._enableSent = true;
				send(behaviour, "OnEnable");
			}
		}

		internal static void activationChanged(GameObject go, bool active)
		{
			if (active) activate(go);
			else deactivate(go);
		}

		private static void activate(GameObject go)
		{
			foreach (var component in go._components.ToArray())
			{
				if (!go.activeInHierarchy) return;
				wake(component);
			}
			foreach (var child in go.transform._children.ToArray())
			{
				if (child.gameObject._activeSelf && go.activeInHierarchy) activate(child.gameObject);
			}
		}

		// OnDisable, and the object's coroutines stop.
		private static void deactivate(GameObject go)
		{
			foreach (var component in go._components.ToArray())
			{
				disable(component as Behaviour);
				var mono = component as MonoBehaviour;
				if (!ReferenceEquals(mono, null)) stopCoroutines(mono);
			}
			foreach (var child in go.transform._children.ToArray())
			{
				if (child.gameObject._activeSelf) deactivate(child.gameObject);
			}
		}

		private static void disable(Behaviour behaviour)
		{
			if (ReferenceEquals(behaviour, null) || !behaviour._enableSent) return;
			behaviour._enableSent = false;
			send(behaviour, "OnDisable");
		}

		internal static void enabledChanged(Behaviour behaviour)
		{
			if (!behaviour._enabled)
			{
				disable(behaviour);
			}
			else if (behaviour._awoken && !behaviour._enableSent && !behaviour._destroyed && behaviour.gameObject.activeInHierarchy)
			{
				behaviour._enableSent = true;
				send(behaviour, "OnEnable");
			}
		}

		//----- Destruction.

		internal static void destroyLater(Object obj)
		{
			if (obj == null || _destroyQueue.Contains(obj)) return;
			_destroyQueue.Add(obj);
		}

		private static void destroyQueued()
		{
			while (_destroyQueue.Count > 0)
			{
				var obj = _destroyQueue[0];
				_destroyQueue.RemoveAt(0);
				destroyNow(obj);
			}
		}

		internal static void destroyNow(Object obj)
		{
			if (obj == null) return;
			var go = obj as GameObject;
			var component = obj as Component;
			if (!ReferenceEquals(go, null))
			{
				// OnDisable for the whole hierarchy first, then OnDestroy.
				if (go.activeInHierarchy) deactivate(go);
				var parent = go.transform._parent;
				if (!ReferenceEquals(parent, null)) parent._children.Remove(go.transform);
				go.transform._parent = null;
				destroyTree(go);
			}
			else if (!ReferenceEquals(component, null))
			{
				// Destroying a Transform is silently ignored here; Unity also refuses it, but logs
				// an error.
				if (component is Transform) return;
				destroyComponent(component);
				component.gameObject._components.Remove(component);
			}
			else
			{
				obj._destroyed = true;
			}
		}

		private static void destroyTree(GameObject go)
		{
			foreach (var component in go._components.ToArray()) destroyComponent(component);
			foreach (var child in go.transform._children.ToArray()) destroyTree(child.gameObject);
			go._destroyed = true;
			_objects.Remove(go);
		}

		private static void destroyComponent(Component component)
		{
			if (component._destroyed) return;
			var behaviour = component as Behaviour;
			disable(behaviour);
			var mono = component as MonoBehaviour;
			if (!ReferenceEquals(mono, null)) stopCoroutines(mono);
			if (!ReferenceEquals(behaviour, null) && behaviour._awoken) send(behaviour, "OnDestroy");
			component._destroyed = true;
		}

		//----- Coroutines.

		internal static Coroutine startCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var coroutine = new Coroutine { _owner = owner };
			coroutine._stack.Push(routine);
			_coroutines.Add(coroutine);
			advance(coroutine);
			return coroutine;
		}

		internal static void stopCoroutines(MonoBehaviour owner)
		{
			_coroutines.RemoveAll(c =>
			{
				if (!ReferenceEquals(c._owner, owner)) return false;
				c._stopped = true;
				return true;
			});
		}

		// Runs the routine up to its next wait; a nested IEnumerator runs on the same stack.
		private static void advance(Coroutine coroutine)
		{
			while (!coroutine._stopped)
			{
				var top = coroutine._stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					report(e);
					finish(coroutine);
					return;
				}
				if (coroutine._stopped) return;
				if (!moved)
				{
					coroutine._stack.Pop();
					if (coroutine._stack.Count == 0)
					{
						finish(coroutine);
						return;
					}
					continue;
				}
				object yielded = top.Current;
				coroutine._frame = Time.frameCount;
				if (yielded is IEnumerator nested)
				{
					coroutine._stack.Push(nested);
					continue;
				}
				if (yielded is Coroutine inner)
				{
					if (inner._done) continue;
					coroutine._wait = waitCoroutine;
					coroutine._inner = inner;
					if (inner._waiters == null) inner._waiters = new List<Coroutine>();
					inner._waiters.Add(coroutine);
					return;
				}
				if (yielded is WaitForSeconds seconds)
				{
					coroutine._wait = waitSeconds;
					coroutine._until = Time.time + seconds._seconds;
					return;
				}
				if (yielded is AsyncOperation operation)
				{
					coroutine._wait = waitOperation;
					coroutine._operation = operation;
					return;
				}
				coroutine._wait = yielded is WaitForEndOfFrame ? waitEndOfFrame : waitFrame;
				return;
			}
		}

		// A routine waiting for this one goes on at once.
		private static void finish(Coroutine coroutine)
		{
			coroutine._done = true;
			coroutine._stack.Clear();
			_coroutines.Remove(coroutine);
			var waiters = coroutine._waiters;
			coroutine._waiters = null;
			if (waiters == null) return;
			foreach (var waiter in waiters)
			{
				if (waiter._stopped || waiter._done || !ReferenceEquals(waiter._inner, coroutine)) continue;
				waiter._inner = null;
				advance(waiter);
			}
		}

		private static void resume(bool endOfFrame)
		{
			foreach (var coroutine in _coroutines.ToArray())
			{
				if (coroutine._stopped || coroutine._done) continue;
				bool ready;
				if (endOfFrame)
				{
					ready = coroutine._wait == waitEndOfFrame;
				}
				else
				{
					switch (coroutine._wait)
					{
						case waitFrame: ready = Time.frameCount > coroutine._frame; break;
						case waitSeconds: ready = Time.frameCount > coroutine._frame && Time.time >= coroutine._until; break;
						case waitOperation: ready = Time.frameCount > coroutine._frame && coroutine._operation.isDone; break;
						default: ready = false; break;
					}
				}
				if (ready) advance(coroutine);
			}
		}
	}
}
