// Stand-in for UnityEngine.Audio.AudioMixerSnapshot.
namespace UnityEngine.Audio
{
	public class AudioMixerSnapshot : Object
	{
	}
}
