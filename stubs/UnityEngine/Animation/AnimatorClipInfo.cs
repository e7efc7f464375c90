// Stand-in for UnityEngine.AnimatorClipInfo (returned, never read).
namespace UnityEngine
{
	public struct AnimatorClipInfo
	{
	}
}
