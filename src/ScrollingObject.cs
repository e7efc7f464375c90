/*
 * Moves the object's world position each frame by a fixed velocity times smoothed frame time,
 * leaving z untouched. Example: velocity (1,0) at 60 frames per second moves about one unit right
 * per second.
 */
using UnityEngine;

public class ScrollingObject : MonoBehaviour
{
	//--------------------------------------------------------------------------------
	// For Inspector.
	//--------------------------------------------------------------------------------
	[SerializeField] private Vector2 _velocity = Vector2.zero;
	public Vector2 velocity { get { return _velocity; } }

	//--------------------------------------------------------------------------------
	// Life cycle.
	//--------------------------------------------------------------------------------
	private void Update()
	{
		transform.position = transform.position + (Vector3)(_velocity * Time.smoothDeltaTime);
	}
}
