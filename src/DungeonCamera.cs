/*
 * Keeps the camera's x aligned with the target's x plus the x offset, every LateUpdate and
 * whenever the target is set; also converts between screen pixels and world units for the
 * orthographic camera.
 */
using UnityEngine;

public class DungeonCamera : MonoBehaviour
{
	[SerializeField]
	Camera _mainCamera;
	public Camera mainCamera { get { return _mainCamera; } }

	[SerializeField]
	Transform _target;
	public Transform target { get { return _target; } set { _target = value; updatePosition(); } }

	[SerializeField]
	Vector2 _offset = Vector2.zero;
	public Vector2 offset { get { return _offset; } set { _offset = value; } }

	public float worldToScreenScale
	{
		get
		{
			// Pixels per world unit, e.g. a screen height of 1080 with orthographicSize 5 gives
			// 1080 / 10 = 108.
			return (Screen.height / (_mainCamera.orthographicSize * 2));
		}
	}

	public float screenToWorldScale
	{
		get
		{
			return 1f / this.worldToScreenScale;
		}
	}

	public void updatePosition()
	{
		if (_target == null)
		{
			return;
		}
		var targetPosition = (Vector2)_target.position + _offset;

		var position = this.transform.position;
		// Only x follows the target; the camera's own y and z are kept, so offset.y does not move
		// it.
		position.x = targetPosition.x;
		this.transform.position = position;

	}

	void LateUpdate()
	{
		updatePosition();
	}
}
