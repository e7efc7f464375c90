/*
 * Base for cut-in components; subclasses call its empty Awake through base.Awake.
 */
using UnityEngine;

public abstract class AbstractCutIn : MonoBehaviour
{
	protected virtual void Awake()
	{
	}
}
