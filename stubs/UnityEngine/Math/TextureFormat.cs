// Stand-in for UnityEngine.TextureFormat (the member the scripts use).
namespace UnityEngine
{
	public enum TextureFormat
	{
		RGB24 = 3,
	}
}
