/*
 * Plays background music with fades and throttles sound effects. Background tracks alternate
 * between BGMSource pairs: starting a track fades the current pair out and moves to an idle pair,
 * and Update advances every pair's fade each frame. Sound effects go to an idle child AudioSource.
 * Muting blends the AudioMixer between two named snapshots.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class SoundPlayer : MonoBehaviour
{
    /// <summary>
    /// Pairs an intro source that plays once with a loop source scheduled to start when the intro
    /// ends. _playing stays true during a fade-out and clears only when the fade finishes or a hard
    /// stop happens.
    /// </summary>
    [System.Serializable]
    private class BGMSource
    {
        public AudioSource intro;
        public AudioSource loop;

        private bool _playing;
        private float _elapsedTime;
        private float _fadeDuration;

        private float _volume = 1f;  // getterで取りたいが、フェードのためにsetterでは取れず、やむを得ない。

        public bool playing {
            get {
                return _playing;
            }
        }
        /// <summary>
        /// A single-clip track is stored with a null intro, so it is compared with null as its
        /// intro.
        /// </summary>
        public bool isPlaying(AudioClip clip)
        {
            return isPlaying(null, clip);
        }

        public bool isPlaying(AudioClip introClip, AudioClip loopClip)
        {
            return playing && intro.clip == introClip && loop.clip == loopClip;
        }
        public void play(AudioClip clip, bool looping, float volume = 1f)
        {
            // A zero-duration stop halts both sources at once, ending any fade still running on
            // this pair.
            stop(0f);

            intro.clip = null;
            loop.clip = clip;
            setVolume(volume);

            intro.loop = false;
            loop.loop = looping;
            loop.Play();

            _playing = true;
        }
        public void play(AudioClip introClip, AudioClip loopClip, bool looping, float volume = 1f)
        {
            stop(0f);

            intro.clip = introClip;
            loop.clip = loopClip;
            setVolume(volume);

            intro.loop = false;
            loop.loop = looping;
            // Both starts are scheduled on the DSP clock, so the loop follows the intro without a
            // gap. For example, with a 4 s intro at dsp time 10, the intro starts at 10.1 and the
            // loop at 14.1.
            intro.PlayScheduled(AudioSettings.dspTime + loopDelay);
            loop.PlayScheduled(AudioSettings.dspTime + loopDelay + introClip.length);

            _playing = true;
        }
        public void stop(float fadeDuration = 0f)
        {
            // A fade only sets the timers; update then lowers the volume frame by frame and calls
            // onStop when it is done.
            if (fadeDuration > 0f) {
                _fadeDuration = fadeDuration;
                _elapsedTime = 0f;
            } else {
                intro.Stop();
                loop.Stop();
                onStop();
            }
        }
        public void update()
        {
            if (!_playing) {
                return;
            }
            // When no fade is set, both values are 0, so this returns and a playing track is left
            // alone.
            if (_elapsedTime >= _fadeDuration) {
                return;
            }

            _elapsedTime += Time.deltaTime;

            // Volume falls linearly from the base level. With a 0.2 s fade and 0.05 s elapsed, the
            // ratio is 0.75, so a base of 0.8 gives 0.6.
            var ratio = 1f - (_elapsedTime / _fadeDuration);
            // The base volume is left unchanged, so each frame scales from the original level
            // rather than the already lowered one.
            setVolume(_volume * ratio, false);

            if (_elapsedTime >= _fadeDuration) {
                onStop();
            }
        }

        private void setVolume(float volume, bool updateBaseVolume = true)
        {
            volume = Mathf.Clamp01(volume);

            intro.volume = volume;
            loop.volume = volume;

            if (updateBaseVolume) {
                _volume = volume;
            }
        }
        private void onStop()
        {
            // The pair now counts as idle, so stopBGM can pick it for the next track.
            _playing = false;
            _elapsedTime = _fadeDuration = 0f;

            intro.clip = loop.clip = null;
        }
    }
    
    private const float loopDelay = 0.1f;  // ループがつながっている音声でtransient noise（突入ノイズ）が発生するため。

    private const float seInterval = 0.1f;  // 同じ音声を短時間に鳴らしすぎないように。

    [SerializeField]
    private AudioMixer _mixer;
    public AudioMixer mixer {
        get {
            return _mixer;
        }
    }

    [SerializeField]
    private string _defaultSnapshot = "Snapshot";
    [SerializeField]
    private string _muteSnapshot = "Mute";

    [SerializeField]
    private List<BGMSource> _bgmSources = new List<BGMSource>();
    [SerializeField]
    private float _fadeDuration = 0.2f;

    [SerializeField]
    private Transform _seSourcesRoot;
    private AudioSource[] _seSources = new AudioSource[0];
    private float[] _seLastPlayTimes = new float[0];

    private bool _isMute;

    private BGMSource _currentBGMSource;

    // Public -------------------------------------------
    public void playBGM(AudioClip clip, bool looping = true, float volume = 1f)
    {
        // Requesting the track already playing on the current pair does nothing, so it does not
        // restart.
        if (_currentBGMSource.isPlaying(clip)) {
            return;
        }

        // stopBGM fades the current pair and switches to an idle one, so the old track fades out
        // while the new one starts.
        stopBGM();

        _currentBGMSource.play(clip, looping, volume);
    }
    public void playBGM(AudioClip introClip, AudioClip loopClip, bool looping = true, float volume = 1f)
    {
        if (_currentBGMSource.isPlaying(introClip, loopClip)) {
            return;
        }

        stopBGM();

        _currentBGMSource.play(introClip, loopClip, looping, volume);
    }
    public void stopBGM(float fadeDuration = 0f)
    {
        // A zero or negative duration is replaced by the serialized default, so a caller's 0 still
        // fades.
        if (fadeDuration <= 0f) {
            fadeDuration = _fadeDuration;
        }

        _currentBGMSource.stop(fadeDuration);

        // If every pair is still playing, the current pair is kept, and the next play cuts its
        // fade short with a hard stop.
        foreach (var source in _bgmSources) {
            if (!source.playing) {
                _currentBGMSource = source;
                break;
            }
        }
    }

    public void playSE(AudioClip clip, float volume = 1f)
    {
        // The scan ends on the last idle source; for example, with sources 0 and 2 idle, source 2
        // is chosen. A playing source holding the same clip that started less than seInterval ago
        // cancels the choice, and the effect is dropped.
        int selectedSourceIndex = -1;
        
        // 再生が重複する場合は鳴らさない
        for (int i = 0; i < _seSources.Length; i++) {
            var source = _seSources[i];
            if (source.isPlaying) {
                if (source.clip == clip) {
                    var lastPlayTime = _seLastPlayTimes[i];
                    if (Time.time - lastPlayTime < seInterval) {
                        selectedSourceIndex = -1;
                        break;
                    }
                }
            } else {
                selectedSourceIndex = i;
            }
        }

        if (selectedSourceIndex >= 0) {
            var source = _seSources[selectedSourceIndex];
            // The clip is kept on the source so the duplicate check above can match it.
            source.clip = clip;
            source.PlayOneShot(clip, volume);

            _seLastPlayTimes[selectedSourceIndex] = Time.time;
        }
    }

    public void setMute(bool mute, float fadeDuration = 0f)
    {
        // Asking for the current state again does nothing, so the transition is not restarted.
        if (_isMute == mute) {
            return;
        }

        // The arrays are ordered so the target snapshot always gets weight 1. Muting blends toward
        // the mute snapshot, and unmuting blends toward the default, over fadeDuration.
        var defaultSnapshot = _mixer.FindSnapshot(mute ? _defaultSnapshot : _muteSnapshot);
        var muteSnapshot = _mixer.FindSnapshot(mute ? _muteSnapshot : _defaultSnapshot);
        var snapshots = new [] { defaultSnapshot, muteSnapshot };
        var weights = new [] { 0f, 1f };
        _mixer.TransitionToSnapshots(snapshots, weights, fadeDuration);
        _isMute = mute;
    }

    // Private -------------------------------------------
    private void Awake()
    {
        DebugUtil.assert(_mixer != null, "_mixer is null.");
        DebugUtil.assert(_seSourcesRoot != null, "_seSourcesRoot is null.");

        _bgmSources.RemoveAll(source => source == null);
        // A prefab that gives no sources gets one pair made here.
        if (_bgmSources.Count == 0) {
            _bgmSources.Add(new BGMSource { intro = gameObject.AddComponent<AudioSource>(), loop = gameObject.AddComponent<AudioSource>() });
        }
        foreach (var source in _bgmSources) {
            DebugUtil.assert(source.intro != null, "source.intro is null.");
            DebugUtil.assert(source.loop != null, "source.loop is null.");
        }
        DebugUtil.assert(_bgmSources.Count > 0, "_bgmSources has no BGMSource.");

        _currentBGMSource = _bgmSources[0];

        // Only AudioSources on children of the root are used, not one on the root itself. Every
        // last-play time starts at 0.
        _seSources = _seSourcesRoot.getComponentsInChildrenWithoutSelf<AudioSource>();
        _seLastPlayTimes = new float[_seSources.Length].fill(0f);
        DebugUtil.assert(_seSources.Length > 0, "_seSources has no AudioSource.");
    }

    private void Update()
    {
        // Fades advance only here, so a fading pair finishes only while this component is
        // updating.
        foreach (var source in _bgmSources) {
            source.update();
        }
    }
}
