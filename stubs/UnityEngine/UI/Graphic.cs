// Stand-in for UnityEngine.UI.Graphic: holds its values; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		[SerializeField] protected Material m_Material;
		[SerializeField] private Color m_Color = Color.white;

		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
		public virtual Material material { get { return m_Material; } set { m_Material = value; } }
		public RectTransform rectTransform { get { return GetComponent<RectTransform>(); } }

		public virtual void SetNativeSize() {}
		/// <summary>
		/// Empty here; Unity queues a rebuild that runs OnPopulateMesh and the mesh effects.
		/// </summary>
		public virtual void SetVerticesDirty() {}

		protected virtual void OnPopulateMesh(VertexHelper vh)
		{
			vh.Clear();
		}
	}
}
