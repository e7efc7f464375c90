/*
 * Calls SetNativeSize once at Start on this object's UI Graphic; when there is no Graphic, nothing
 * happens.
 */
using UnityEngine;
using UnityEngine.UI;

public class NativeSizeSetter : MonoBehaviour
{
	//--------------------------------------------------------------------------------
	// Life cycle.
	//--------------------------------------------------------------------------------
	private void Start()
	{
		var graphic = GetComponent<Graphic>();
		if(graphic != null) {
			graphic.SetNativeSize();
		}
	}
}
