// Stand-in for UnityEngine.RectTransformUtility.
namespace UnityEngine
{
	public static class RectTransformUtility
	{
		// Nothing is drawn, so there are no pixels to snap to: the rect as it is.
		public static Rect PixelAdjustRect(RectTransform rectTransform, Canvas canvas)
		{
			return rectTransform.rect;
		}
	}
}
