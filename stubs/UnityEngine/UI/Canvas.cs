// Stand-in for UnityEngine.Canvas: a screen-space canvas covering the screen.
namespace UnityEngine
{
	public sealed class Canvas : Behaviour
	{
		public Rect pixelRect { get { return new Rect(0f, 0f, Screen.width, Screen.height); } }
	}
}
