// Stand-in for UnityEngine.Mesh: holds its UVs only.
namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		private Vector2[] _uv = new Vector2[0];

		// Reads and writes copy, as in Unity.
		public Vector2[] uv
		{
			get { return (Vector2[])_uv.Clone(); }
			set { _uv = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
		}
	}
}
