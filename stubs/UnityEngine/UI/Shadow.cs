// Stand-in for UnityEngine.UI.Shadow.
using System.Collections.Generic;

namespace UnityEngine.UI
{
	public class Shadow : BaseMeshEffect
	{
		[SerializeField] private Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
		[SerializeField] private Vector2 m_EffectDistance = new Vector2(1f, -1f);
		[SerializeField] private bool m_UseGraphicAlpha = true;

		protected Shadow() {}

		public Color effectColor { get { return m_EffectColor; } set { m_EffectColor = value; } }

		// Copies verts[start..end) to the end of the list and turns the originals into the shadow,
		// moved by (x, y), so the shadow is drawn behind.
		protected void ApplyShadowZeroAlloc(List<UIVertex> verts, Color32 color, int start, int end, float x, float y)
		{
			for (int i = start; i < end; ++i)
			{
				UIVertex vt = verts[i];
				verts.Add(vt);

				vt.position.x += x;
				vt.position.y += y;
				Color32 newColor = color;
				if (m_UseGraphicAlpha) newColor.a = (byte)((newColor.a * verts[i].color.a) / 255);
				vt.color = newColor;
				verts[i] = vt;
			}
		}

		public override void ModifyMesh(VertexHelper vh)
		{
			if (!IsActive()) return;

			var output = new List<UIVertex>();
			vh.GetUIVertexStream(output);
			ApplyShadowZeroAlloc(output, effectColor, 0, output.Count, m_EffectDistance.x, m_EffectDistance.y);
			vh.Clear();
			vh.AddUIVertexTriangleStream(output);
		}
	}
}
