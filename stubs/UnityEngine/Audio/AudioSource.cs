// Stand-in for UnityEngine.AudioSource: silent; it only keeps track of what would be playing, in game time.
namespace UnityEngine
{
	public sealed class AudioSource : Behaviour
	{
		[SerializeField] private AudioClip m_Clip;
		[SerializeField] private bool m_Loop;
		[SerializeField] private float m_Volume = 1f;

		private bool _playing;
		// dspTime at which the clip starts.
		private double _startTime;
		// dspTime at which the last one-shot ends.
		private double _oneShotEndTime = -1.0;

		public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }

		// From Play until Stop, or until a clip that does not loop has run its length.
		public bool isPlaying
		{
			get
			{
				double now = AudioSettings.dspTime;
				if (_playing && m_Clip != null && (m_Loop || now < _startTime + m_Clip.length)) return true;
				return now < _oneShotEndTime;
			}
		}

		public void Play() { PlayScheduled(AudioSettings.dspTime); }

		public void PlayScheduled(double time)
		{
			_playing = true;
			_startTime = time;
		}

		public void Stop()
		{
			_playing = false;
			_oneShotEndTime = -1.0;
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip == null) return;
			_oneShotEndTime = System.Math.Max(_oneShotEndTime, AudioSettings.dspTime + clip.length);
		}
	}
}
