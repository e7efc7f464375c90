// Stand-in for UnityEngine.TextGenerationSettings (the members the scripts read).
namespace UnityEngine
{
	public struct TextGenerationSettings
	{
		public Vector2 generationExtents;
		public Vector2 pivot;
		public float lineSpacing;
		public VerticalWrapMode verticalOverflow;
	}
}
