/*
 * Destroys every child of a transform, immediately inside the editor and deferred otherwise.
 */
using UnityEngine;

public static class TransformExtension
{
	public static void destroyChildren(this Transform transform)
	{
		if(Application.isEditor) {
			TransformExtension.destroyChildrenImmediate(transform);
		} else {
			foreach(Transform child in transform) {
				GameObject.Destroy(child.gameObject);
			}
		}
	}

	public static void destroyChildrenImmediate(this Transform transform)
	{
		// Runs backward because each immediate destroy shifts the indices of the remaining
		// children.
		for(int i = transform.childCount - 1; i >= 0; --i) {
			Transform child = transform.GetChild(i);
			GameObject.DestroyImmediate(child.gameObject);
		}
	}
}
