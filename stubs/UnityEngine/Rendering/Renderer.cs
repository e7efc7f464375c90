// Stand-in for UnityEngine.Renderer.
namespace UnityEngine
{
	public class Renderer : Component
	{
		[SerializeField] private bool m_Enabled = true;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		// World-space box around what is drawn.
		public Bounds bounds { get { return new Bounds(transform.position, size); } }

		internal virtual Vector3 size { get { return Vector3.zero; } }
	}
}
