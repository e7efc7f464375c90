/*
 * Preloads game assets through the ResourceManager singleton by walking every value of several
 * ResourcePath enums and turning each value into a path. loadMinimum loads sound effects, the
 * dialog background and effects at once. loadCommon queues character, dialog and cut-in loads,
 * either directly or as async requests, and returns an enumerator that yields each pending request
 * in turn.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

public static class ResourceUtil
{
    public static void loadMinimum()
    {
        var manager = SingletonGameObject<ResourceManager>.instance;
        // Iterating Enum.GetValues means a newly added SE value is preloaded with no change here.
        foreach (ResourcePath.SE se in System.Enum.GetValues(typeof(ResourcePath.SE))) {
            var path = ResourcePath.getPath(se);
            manager.load<AudioClip>(path, true);
        }

        {
            var path = ResourcePath.getPath(ResourcePath.Prefab.DialogBackground);
            manager.load<DialogBackground>(path, true);
        }

        foreach (ResourcePath.Effect effect in System.Enum.GetValues(typeof(ResourcePath.Effect))) {
            var path = ResourcePath.getPath(effect);
            manager.load<AnimatorEffect>(path, true);
        }
    }
    /// <summary>
    /// With isAsync false, every load finishes before this returns and the enumerator yields
    /// nothing. With true, the caller must run the enumerator, for example as a coroutine, to wait
    /// for the loads.
    /// </summary>
    public static IEnumerator loadCommon(bool isAsync)
    {
        var requests = new Requests();

        {
            var path = ResourcePath.getPath(ResourcePath.Prefab.EventCharacter);
            requests.add(loadSwitcher<EventCharacter>(path, isAsync));
        }

        foreach (ResourcePath.Dialog dialog in System.Enum.GetValues(typeof(ResourcePath.Dialog))) {
            var path = ResourcePath.getPath(dialog);
            requests.add(loadSwitcher<AbstractDialog>(path, isAsync));
        }

        foreach (ResourcePath.CutIn cutIn in System.Enum.GetValues(typeof(ResourcePath.CutIn))) {
            var path = ResourcePath.getPath(cutIn);
            requests.add(loadSwitcher<AbstractCutIn>(path, isAsync));
        }

        return requests.waitForDone();
    }

    public static bool exists(string path)
    {
        return true;
    }
    public static bool exists(string assetBundleName, string assetName)
    {
        return true;
    }

    public static void initialize()
    {
    }

    // Private -------------------------------------------------
    private class Requests
    {
        private Queue<IEnumerator> _requests = new Queue<IEnumerator>();
        
        public void add(IEnumerator request)
        {
            // Null marks a load that is already finished, so it is not queued.
            if (request != null) {
                _requests.Enqueue(request);
            }
        }

        public IEnumerator waitForDone()
        {
            // Requests are yielded in the order they were added, so a coroutine waits on each one
            // before moving to the next.
            while (_requests.Count > 0) {
                var request = _requests.Dequeue();
                yield return request;
            }
        }
    }
    private static IEnumerator loadSwitcher<T>(string path, bool isAsync) where T : Object
    {
        if (isAsync) {
            var result = SingletonGameObject<ResourceManager>.instance.loadAsync<T>(path);
            // An async load that has already finished returns null, which Requests.add then drops.
            return result.isLoaded ? null : result;
        } else {
            SingletonGameObject<ResourceManager>.instance.load<T>(path);
            return null;
        }
    }
}
