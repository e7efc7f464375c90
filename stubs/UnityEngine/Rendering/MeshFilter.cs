// Stand-in for UnityEngine.MeshFilter.
namespace UnityEngine
{
	public class MeshFilter : Component
	{
		private Mesh _mesh;

		// The object's own mesh, made on first use.
		public Mesh mesh
		{
			get
			{
				if (_mesh == null) _mesh = new Mesh();
				return _mesh;
			}
			set { _mesh = value; }
		}
	}
}
