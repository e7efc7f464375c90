/*
 * Scales its transform uniformly from the camera's aspect ratio, at Awake and, if updateAlways is
 * set, every frame, in edit mode as well. The scale is the camera aspect divided by the size
 * aspect, with the camera aspect capped at the maxSize aspect.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ScalerByAspectRatio : MonoBehaviour
{
	//--------------------------------------------------------------------------------
	// For Inspector
	//--------------------------------------------------------------------------------
	[SerializeField] private bool _updateAlways = false;
	public bool updateAlways { get { return _updateAlways; } set { _updateAlways = value; } }

	[SerializeField] private Camera _camera = null;
	public Camera targetCamera { get { return _camera; } set { _camera = value; } }

	[SerializeField] private Vector2 _size = Vector2.one;	// 固定サイズ
	public Vector2 size { get { return _size; } set { _size = value; } }

	[SerializeField] private Vector2 _maxSize = new Vector2(2.0f, 3.0f);	// 固定サイズをここまで拡張する
	public Vector2 maxSize { get { return _maxSize; } set { _maxSize = value; } }

	//--------------------------------------------------------------------------------
	// Life cycle.
	//--------------------------------------------------------------------------------
	private void Awake()
	{
		adjust();
	}
	//--------------------------------------------------------------------------------
	private void Update()
	{
		if(!_updateAlways) { return; }
		adjust();
	}

	//--------------------------------------------------------------------------------
	public float aspectRatio	{ get { return _size.x / _size.y; } }
	public float maxAspectRatio	{ get { return _maxSize.x / _maxSize.y; } }

	//--------------------------------------------------------------------------------
	// Privates.
	//--------------------------------------------------------------------------------
	private void adjust()
	{
		// Without a camera, the scale is left as it is.
		if(_camera == null) { return; }

		// Example: size (1,1) and maxSize (2,3) give aspects 1 and about 0.667. A 0.5 camera then
		// scales to 0.5, while a 1.78 camera is capped at about 0.667.
		if(_camera.aspect <= maxAspectRatio) {
			// Z is scaled too, since Vector3.one is used.
			transform.localScale = Vector3.one * (_camera.aspect/ aspectRatio);
		} else {
			transform.localScale = Vector3.one * (maxAspectRatio / aspectRatio);
		}
	} 
}
