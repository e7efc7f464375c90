/*
 * Collects components of type T beneath a component, dropping any that sit on the component's own
 * transform.
 */
using System.Linq;
using UnityEngine;

public static class ComponentExtension
{
	public static T[] getComponentsInChildrenWithoutSelf<T>(this Component component, bool includeInactive = false) where T : Component
	{
		return component.GetComponentsInChildren<T>(includeInactive).Where(c => component.transform != c.transform).ToArray();
	}
}
