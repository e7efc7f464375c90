/*
 * Loads Unity objects either from the app's Resources or from asset bundles, choosing the bundle
 * route when the path yields a group, and keeps loaded objects in one path-keyed cache that the
 * sync and async routes share. Async loads go through a fixed pool of ResourceLoader components. A
 * load that no loader accepts is queued as a deferred operation, and the head of that queue is
 * retried each time a loader callback fires. Each newly cached object is warmed up once: it is
 * instantiated under a hidden root and destroyed, or shown through a hidden sprite renderer. Awake
 * builds the root and loaders and starts the asset bundle manager, which is ready only after its
 * manifest coroutine ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using AssetBundles;

public class ResourceManager : SingletonGameObject<ResourceManager>
{
    /// <summary>
    /// Sets the size of the loader pool, so it caps how many async requests can be handed out at
    /// once.
    /// </summary>
    private const uint maxRequestCount = 2;

    private Transform _root;
    private SpriteRenderer _spriteRenderer;

    /// <summary>
    /// Filled in Awake; isLoading reads every slot, so it must not run before Awake.
    /// </summary>
    private ResourceLoader[] _loaders = new ResourceLoader[maxRequestCount];
    /// <summary>
    /// Keys are the raw path for Resources loads, "group:path" for bundle loads and "path/name" for
    /// loadAll entries; values are stored untyped and cast on read.
    /// </summary>
    private Dictionary<string, Object> _cachedResources = new Dictionary<string, Object>();

    /// <summary>
    /// Holds operations that found every loader busy; only the head is retried, in order.
    /// </summary>
    private Queue<DeferredRequestOperation> _requestQueue = new Queue<DeferredRequestOperation>();

    private bool _isReadyAssetBundleManager = false;

    /// <summary>
    /// A coroutine can yield return any Result and resumes once isLoaded turns true.
    /// </summary>
    public abstract class Result : CustomYieldInstruction
    {
        public abstract bool isLoaded { get; }
        public override bool keepWaiting { get { return !isLoaded; } }
    }

    public abstract class Result<T> : Result
        where T : Object
    {
        public abstract T resource { get; }
    }

    /// <summary>
    /// Returns true once the request has been handed to a loader, false if every loader refused it.
    /// </summary>
    private delegate bool DeferredRequestOperation();

    /// <summary>
    /// Reads the shared Request, so the resource stays null until the loader callback marks it
    /// done.
    /// </summary>
    private class RequestResult<T> : Result<T>
        where T : Object
    {
        private Request _request;

        public RequestResult(Request request)
        {
            _request = request;
        }

        public override bool isLoaded { get { return _request.isDone; } }

        public override T resource
        {
            get { return isLoaded ? (T)_request.resource : null; }
        }
    }

    /// <summary>
    /// Used on a cache hit; it counts as loaded at once.
    /// </summary>
    private class CachedResult<T> : Result<T>
        where T : Object
    {
        private T _resource;

        public CachedResult(T resource)
        {
            _resource = resource;
        }

        public override bool isLoaded { get { return true; } }
        public override T resource { get { return _resource; } }
    }

    /// <summary>
    /// Mutable state written by the loader callback and read by RequestResult.
    /// </summary>
    private class Request
    {
        private bool _isDone = false;
        private Object _resource = null;

        public Request() { }

        public bool isDone
        {
            get { return _isDone; }
            set { _isDone = value; }
        }

        public Object resource
        {
            get { return _resource; }
            set { _resource = value; }
        }
    }

    /// <summary>
    /// True while anything is queued or any loader still reports unfinished work.
    /// </summary>
    public bool isLoading
    {
        get
        {
            if (_requestQueue.Count > 0) { return true; }

            foreach (var loader in _loaders)
            {
                if (!loader.isDone) { return true; }
            }

            return false;
        }
    }

    public bool isReadyAssetBundleManager { get { return _isReadyAssetBundleManager; } }

    public string[] variants
    {
        get { return AssetBundleManager.ActiveVariants; }
        set { AssetBundleManager.ActiveVariants = value; }
    }

    /// <summary>
    /// Component, GameObject and Sprite are distinct types, so at most one cast is non-null; a null
    /// sprite just sets the renderer to null twice.
    /// </summary>
    public void prepare(Object original)
    {
        prepareComponent(original as Component);
        prepareGameObject(original as GameObject);
        prepareSprite(original as Sprite);
    }

    /// <summary>
    /// Returns a clone of the loaded or cached asset, or null when loading failed.
    /// </summary>
    public T instantiate<T>(string path, bool caching = true)
        where T : Object
    {
        var resource = load<T>(path, caching);
        if (resource != null)
        {
            return Object.Instantiate(resource);
        }

        return null;
    }

    public T load<T>(string path, bool caching = true)
        where T : Object
    {
        // Checks the cache under the path exactly as given before touching any source.
        var resource = @get<T>(path);

        if (resource == null)
        {
            var unitedPath = UnitedPath.from(path);
            if (unitedPath.group != null)
            {
                resource = loadFromAssetBundle<T>(unitedPath.group, unitedPath.path, caching);
            }
            else
            {
                resource = loadInApp<T>(path, caching);
            }
        }

        return resource;
    }

    private T loadInApp<T>(string path, bool caching = true)
        where T : Object
    {
        var resource = Resources.Load<T>(path);
        onLoaded(path, resource, caching);
        return resource;
    }

    private T loadFromAssetBundle<T>(string group, string path, bool caching = true)
        where T : Object
    {
        var originalPath = path;

        // trim out the extention.
        group = group.Split('.')[0];

        var type = typeof(T);
        // IsSubclassOf is false for Component itself, so only derived types load the prefab
        // GameObject and then fetch the component from it.
        var isComponent = type.IsSubclassOf(typeof(Component));
        if (isComponent)
        {
            type = typeof(GameObject);
        }

        T resource = null;

        var asset = AssetBundleManager.LoadAsset(group, path, type);
        if (isComponent)
        {
            var go = asset as GameObject;
            resource = go != null ? go.GetComponent<T>() : null;
        }
        else
        {
            resource = asset as T;
        }

        // For example, group "ui.bundle" and path "icons/star" are cached as "ui:icons/star".
        originalPath = group + ":" + originalPath;
        onLoaded(originalPath, resource, caching);
        return resource;
    }

    public Result<T> loadAsync<T>(string path, bool caching = true)
        where T : Object
    {
        // A cache hit returns without using a loader; otherwise the result fills in later.
        var resource = @get<T>(path);
        if (resource != null) { return new CachedResult<T>(resource); }

        var unitedPath = UnitedPath.from(path);
        if (unitedPath.group != null)
        {
            return loadFromAssetBundleAsync<T>(unitedPath.group, unitedPath.path, caching);
        }

        return loadInAppAsync<T>(path, caching);
    }

    private Result<T> loadInAppAsync<T>(string path, bool caching = true)
        where T : Object
    {
        var request = new Request();

        // The closure captures the Request, so a retry from the queue still completes the Result
        // already handed to the caller.
        var op = new DeferredRequestOperation(() =>
        {
            if (requestLoadInApp<T>(path, request, caching)) { return true; }
            return false;
        });
        // Tries once right away and queues only if no loader accepted it.
        if (!op())
        {
            _requestQueue.Enqueue(op);
        }

        return new RequestResult<T>(request);
    }

    private Result<T> loadFromAssetBundleAsync<T>(string group, string path, bool caching = true)
        where T : Object
    {
        var request = new Request();

        var op = new DeferredRequestOperation(() =>
        {
            if (requestLoadFromAssetBundle<T>(group, path, request, caching)) { return true; }
            return false;
        });
        if (!op())
        {
            _requestQueue.Enqueue(op);
        }

        return new RequestResult<T>(request);
    }

    public bool unload(string path)
    {
        // Any cached type matches here; returns false when nothing is cached under that path.
        var resource = pop<Object>(path);
        if (resource == null) { return false; }

        // The entry is already out of the cache, so a later load reloads it. Prefabs and components
        // can't be unloaded one by one; UnloadUnusedAssets frees them once nothing uses them.
        if (!(resource is GameObject) && !(resource is Component))
        {
            Resources.UnloadAsset(resource);
        }

        return true;
    }

    public void clear()
    {
        _cachedResources.Clear();
        // Dropped operations never run, so Results waiting on them stay unloaded.
        _requestQueue.Clear();

        // Frees assets that nothing references any more, now that the cache has let go of them.
        Resources.UnloadUnusedAssets();
    }

    public T[] loadAll<T>(string path, bool caching = true)
        where T : Object
    {
        // Always reads Resources with no cache lookup; every result is warmed up even when caching
        // is false.
        var resources = Resources.LoadAll<T>(path);
        foreach (T resource in resources)
        {
            prepare(resource);

            if (caching)
            {
                // For example, path "fx" and an asset named "spark" are cached as "fx/spark".
                cache(path + "/" + resource.name, resource);
            }
        }

        return resources;
    }

    public T get<T>(string path)
        where T : Object
    {
        Object resource = null;
        if (_cachedResources.TryGetValue(path, out resource))
        {
            // An entry cached under a different type gives null, so the caller loads it as T.
            return resource as T;
        }

        return null;
    }

    public T pop<T>(string path)
        where T : Object
    {
        // If the entry is not a T, this yields null but the entry is still removed.
        T resource = get<T>(path);
        _cachedResources.Remove(path);
        return resource;
    }

    public void cache<T>(string path, T resource)
        where T : Object
    {
        // Overwrites any entry already under this key.
        _cachedResources[path] = resource;
    }

    public IEnumerator waitForLoadAll()
    {
        // Polls once per frame until no queued or running loads remain.
        while (isLoading) { yield return null; }
    }

    public bool resetAssetBundleManager()
    {
        // Refuses while an initialization is still running, so two never overlap.
        if (!_isReadyAssetBundleManager) { return false; }

        StartCoroutine(initAssetBundleManager());
        return true;
    }

    protected override void Awake()
    {
        base.Awake();

        // The inactive root holds the warm-up instances and the sprite renderer.
        var go = new GameObject("Root");
        _root = go.transform;
        _root.SetParent(transform, false);
        go.SetActive(false);
        _spriteRenderer = go.AddComponent<SpriteRenderer>();

        for (uint i = 0; i < maxRequestCount; ++i)
        {
            _loaders[i] = gameObject.AddComponent<ResourceLoader>();
        }

        // Runs in the background; isReadyAssetBundleManager stays false until the manifest is
        // loaded.
        StartCoroutine(initAssetBundleManager());
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        clear();
    }

    private IEnumerator initAssetBundleManager(bool isAsync = true)
    {
        // Cleared first so callers see not ready for the whole reinitialization.
        _isReadyAssetBundleManager = false;

        AssetBundleManager.Destroy();

        AssetBundleManager.SetSourceAssetBundleDirectory("/AssetBundles/");
        // The single active variant is the lower-cased language code of the app language.
        variants = new string[] { I18N.toLanguageCode(I18N.applicationLanguage).ToLowerInvariant() };

        var assetBundleName = Utility.GetPlatformName();
        var manifestLoadOperation = AssetBundleManager.Initialize(assetBundleName, isAsync);
        // Sync mode or a null operation skips the wait and marks the manager ready at once.
        if (isAsync && manifestLoadOperation != null)
        {
            yield return StartCoroutine(manifestLoadOperation);
        }

        _isReadyAssetBundleManager = true;
    }

    private void prepareComponent(Component original)
    {
        if (original == null) { return; }

        // Instantiating warms the asset up; Destroy is deferred until the end of the frame.
        var instance = Instantiate(original);
        instance.transform.SetParent(_root, false);
        Destroy(instance.gameObject);
    }

    private void prepareGameObject(GameObject original)
    {
        if (original == null) { return; }

        var instance = Instantiate(original);
        instance.transform.SetParent(_root, false);
        Destroy(instance);
    }

    private void prepareSprite(Sprite sprite)
    {
        // Assigning and then clearing makes the renderer take the sprite once without keeping it.
        _spriteRenderer.sprite = sprite;
        _spriteRenderer.sprite = null;
    }

    private bool requestLoadInApp<T>(string path, Request request = null, bool caching = true)
        where T : Object
    {
        // The first loader that accepts wins; false means all refused. In the callback the queue
        // is advanced before this request is marked done.
        foreach (var loader in _loaders)
        {
            var result = loader.request<T>(path, resource =>
            {
                onLoaded(path, resource, caching);
                onAsyncRequestDone();

                if (request != null)
                {
                    request.isDone = true;
                    request.resource = resource;
                }
            });

            if (result)
            {
                return true;
            }
        }

        return false;
    }

    private bool requestLoadFromAssetBundle<T>(string group, string path, Request request = null, bool caching = true)
        where T : Object
    {
        var originalPath = path;

        // trim out the extention.
        group = group.Split('.')[0];

        // Uses the same key format as the sync bundle load, so both share cache entries.
        originalPath = group + ":" + originalPath;

        foreach (var loader in _loaders)
        {
            var result = loader.request<T>(group, path, resource =>
            {
                onLoaded(originalPath, resource, caching);
                onAsyncRequestDone();

                if (request != null)
                {
                    request.isDone = true;
                    request.resource = resource;
                }
            });

            if (result)
            {
                return true;
            }
        }

        return false;
    }

    private void onLoaded<T>(string path, T resource, bool caching)
        where T : Object
    {
        // A failed load only warns and caches nothing; an async Result still ends done with a null
        // resource.
        if (resource == null)
        {
            DebugUtil.warningFormat("Failed to load: {0} <{1}>", path, typeof(T).Name);
            return;
        }

        // The first object cached under a key is kept and warmed up once; later loads of that key
        // do not replace it.
        if (caching && !_cachedResources.ContainsKey(path))
        {
            prepare(resource);
            cache(path, resource);
        }
    }

    private void onAsyncRequestDone()
    {
        // Retries only the head, once per completion; if it is refused again it stays put and
        // everything behind it waits.
        if (_requestQueue.Count > 0)
        {
            var op = _requestQueue.Peek();
            if (op != null && op()) { _requestQueue.Dequeue(); }
        }
    }
}
