/*
 * Loads one asset at a time from Resources or from an asset bundle group and hands it to a
 * callback. request returns false while a load is in flight. Otherwise it clears _isDone and
 * starts a coroutine. Each coroutine sets _isDone back to true in a finally block once it ends,
 * even if the callback throws. Component types are loaded as their GameObject and then looked up
 * with GetComponent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using AssetBundles;
using UnityEngine;

public class ResourceLoader : MonoBehaviour
{
    /// <summary>
    /// True when idle; each request overload checks it and clears it.
    /// </summary>
    private bool _isDone = true;

    public bool isDone
    {
        get { return _isDone; }
    }

    
    public bool request<T>(string path, System.Action<T> callback) where T : UnityEngine.Object
    {
        if(!_isDone)
        {
            return false;
        }
      
        _isDone = false;

        StartCoroutine(waitForLoad<T>(path, callback));

        return true;
    }

    public bool request<T>(string group, string path, System.Action<T> callback) where T : UnityEngine.Object
    {
        if(!_isDone)
        {
            return false;
        }
      
        _isDone = false;

        StartCoroutine(waitForLoad<T>(group, path, callback));

        return true;
    }

    IEnumerator waitForLoad<T>(string path, System.Action<T> callback) where T : UnityEngine.Object
    {
        try
        {
            ResourceRequest request = Resources.LoadAsync<T>(path);

            yield return request;

            // as T gives null when the asset is missing or of another type, and the callback is
            // then called with null.
            T resource = request.asset as T;

            callback(resource);
        }
        finally
        {
            _isDone = true;
        }
    }

    IEnumerator waitForLoad<T>(string group, string path, System.Action<T> callback) where T : UnityEngine.Object
    {
        try
        {
            Type type = typeof(T);
            // Example: with T = Overlay, a Component subclass, the bundle loads a GameObject and
            // GetComponent<Overlay> is returned.
            bool isPrefabType = (type == typeof(GameObject) || type.IsSubclassOf(typeof(Component)));
           
            AssetBundleLoadAssetOperation request
                = AssetBundleManager.LoadAssetAsync(group, path, isPrefabType ? typeof(GameObject) : typeof(T));

            // A null operation hands the callback no resource a frame later, as a finished load
            // would, so the caller still gets its result and the queue is not re-entered.
            if (request == null)
            {
                yield return null;
                callback(null);
                yield break;
            }

            yield return StartCoroutine(request);

            T resource;

            if (isPrefabType)
            {
                GameObject obj = request.GetAsset<GameObject>();
            
                // A missing prefab, or a prefab without a T component, gives null.
                resource = obj != null ? obj.GetComponent<T>() : null;
            }
            else
            {
                resource = request.GetAsset<T>();
            }

            callback(resource);
        }
        finally
        {
            _isDone = true;
        }
    }
}
