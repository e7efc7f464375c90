// Stand-in for UnityEngine.Audio.AudioMixer (an asset): silent; it answers any snapshot name.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
	/// <summary>
	/// Any name gets a cached snapshot, where Unity gives null for unknown names.
	/// </summary>
	public class AudioMixer : Object
	{
		private readonly Dictionary<string, AudioMixerSnapshot> _snapshots = new Dictionary<string, AudioMixerSnapshot>();

		public AudioMixer() {}

		public AudioMixerSnapshot FindSnapshot(string name)
		{
			AudioMixerSnapshot snapshot;
			if (!_snapshots.TryGetValue(name, out snapshot))
			{
				snapshot = new AudioMixerSnapshot();
				snapshot.name = name;
				_snapshots[name] = snapshot;
			}
			return snapshot;
		}

		public void TransitionToSnapshots(AudioMixerSnapshot[] snapshots, float[] weights, float timeToReach) {}
	}
}
