// Stand-in for UnityEngine.SpriteRenderer: a sprite is taken as 1 x 1 world units.
namespace UnityEngine
{
	/// <summary>
	/// Rotation is ignored here; Unity's bounds enclose the rotated sprite.
	/// </summary>
	public class SpriteRenderer : Renderer
	{
		[SerializeField] private Sprite m_Sprite;
		[SerializeField] private Color m_Color = Color.white;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
		public Color color { get { return m_Color; } set { m_Color = value; } }

		internal override Vector3 size
		{
			get
			{
				if (m_Sprite == null) return Vector3.zero;
				Vector3 scale = transform.lossyScale;
				return new Vector3(Mathf.Abs(scale.x), Mathf.Abs(scale.y), 0f);
			}
		}
	}
}
