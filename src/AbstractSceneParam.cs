/*
 * Serializable base type for data passed from one scene to the next.
 */
using UnityEngine;


[System.Serializable]
public abstract class AbstractSceneParam
{
}
