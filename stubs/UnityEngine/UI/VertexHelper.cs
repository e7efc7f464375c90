// Stand-in for UnityEngine.UI.VertexHelper: a vertex list and a triangle index list.
using System.Collections.Generic;

namespace UnityEngine.UI
{
	public class VertexHelper
	{
		private readonly List<UIVertex> _vertices = new List<UIVertex>();
		private readonly List<int> _indices = new List<int>();

		public int currentVertCount { get { return _vertices.Count; } }

		public void Clear()
		{
			_vertices.Clear();
			_indices.Clear();
		}

		public void AddVert(UIVertex v) { _vertices.Add(v); }

		public void AddTriangle(int idx0, int idx1, int idx2)
		{
			_indices.Add(idx0);
			_indices.Add(idx1);
			_indices.Add(idx2);
		}

		// One vertex per triangle corner.
		public void GetUIVertexStream(List<UIVertex> stream)
		{
			stream.Clear();
			foreach (int index in _indices) stream.Add(_vertices[index]);
		}

		/// <summary>
		/// A null list throws here, where Unity returns without adding.
		/// </summary>
		public void AddUIVertexTriangleStream(List<UIVertex> verts)
		{
			int start = _vertices.Count;
			_vertices.AddRange(verts);
			for (int i = 0; i < verts.Count; i++) _indices.Add(start + i);
		}
	}
}
