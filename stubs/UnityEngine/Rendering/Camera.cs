// Stand-in for UnityEngine.Camera: an orthographic camera filling the screen, looking along +z.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		[SerializeField] private float m_OrthographicSize = 5f;

		public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		/// <summary>
		/// Ignores the camera's rotation and viewport rect, both of which Unity applies.
		/// </summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 offset = position - transform.position;
			float height = orthographicSize * 2f;
			return new Vector3(
				(offset.x / (height * aspect) + 0.5f) * Screen.width,
				(offset.y / height + 0.5f) * Screen.height,
				offset.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float height = orthographicSize * 2f;
			return transform.position + new Vector3((position.x - 0.5f) * height * aspect, (position.y - 0.5f) * height, position.z);
		}
	}
}
