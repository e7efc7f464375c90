// Stand-in for UnityEngine.AudioSettings: the DSP clock is game time.
namespace UnityEngine
{
	public sealed class AudioSettings
	{
		public static double dspTime { get { return Time.time; } }
	}
}
