/*
 * Scrolls a mesh's texture by shifting all its UV coordinates each frame by velocity times
 * smoothed frame time. It works on the per-object mesh copy that MeshFilter.mesh provides.
 */
using UnityEngine;

public class UVScrollingObject : MonoBehaviour
{
	//--------------------------------------------------------------------------------
	// For Inspector.
	//--------------------------------------------------------------------------------
	[SerializeField] private Vector2 _velocity = Vector2.zero;
	public Vector2 velocity { get { return _velocity; } }

	//--------------------------------------------------------------------------------
	// Life cycle.
	//--------------------------------------------------------------------------------
	private void Awake()
	{
		_meshFilter = GetComponent<MeshFilter>();
		DebugUtil.assert(_meshFilter != null, "_meshFilter is null.");
	}
	//--------------------------------------------------------------------------------
	private void Update()
	{
		// The copy is remembered so OnDestroy can release it.
		var mesh = _mesh = _meshFilter.mesh;
		// mesh.uv returns a copy, so the changed array must be assigned back below.
		var uv = mesh.uv;
		for(int i = 0; i < uv.Length; ++i) {
			// Example: velocity (0.5,0) at 0.02 seconds per frame shifts u by 0.01.
			uv[i] += _velocity*Time.smoothDeltaTime;
		}
		mesh.uv = uv;
	}
	//--------------------------------------------------------------------------------
	private void OnDestroy()
	{
		// The copy is this object's alone, so it goes with it.
		if(_mesh != null) { Destroy(_mesh); }
	}

	//--------------------------------------------------------------------------------
	// Privates.
	//--------------------------------------------------------------------------------
	private MeshFilter _meshFilter	= null;
	private Mesh _mesh				= null;
}
