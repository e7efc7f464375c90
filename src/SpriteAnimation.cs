/*
 * Flips a SpriteRenderer through the frames of a SpriteAnimationData, showing each frame for its
 * duration scaled by speed. At the end it loops or stops, as the data says.
 */
using UnityEngine;

public class SpriteAnimation : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer _sprite;
    public SpriteRenderer sprite {
        get {
            return _sprite;
        }
    }

    [SerializeField]
    private SpriteAnimationData _data;
    public SpriteAnimationData data {
        get {
            return _data;
        }
    }

    [SerializeField]
    private float _speed = 1f;
    public float speed {
        get {
            return _speed;
        }
        set {
            _speed = value;
        }
    }

    [SerializeField]
    private bool _playOnAwake = true;

    private bool _playing;
    public bool playing {
        get {
            return _playing;
        }
    }

    private uint _index;
    private float _elapsedTime;
    
    // Public -----------------------------------------
    public void play()
    {
        _playing = true;
    }
    public void pause()
    {
        _playing = false;
    }
    public void stop()
    {
        // Stopping also rewinds the frame index and elapsed time, so the next play starts from the
        // beginning.
        pause();
        _index = 0;
        _elapsedTime = 0f;
    }

    // Private ----------------------------------------
    protected virtual void Awake()
    {
        if (_sprite == null) {
            _sprite = GetComponent<SpriteRenderer>();
        }
        DebugUtil.assert(_sprite != null, "_sprite is null.");

        if (_playOnAwake) {
            play();
        }
    }

    protected virtual void Update()
    {
        if (!_playing) {
            return;
        }
        if (_data == null || _data.patterns.Length == 0) {
            return;
        }

        // Elapsed time is scaled by speed, so a speed of 2 runs twice as fast and a speed of 0
        // holds the current frame.
        _elapsedTime += Time.smoothDeltaTime * _speed;

        var patterns = _data.patterns;

        var beforeIndex = _index;
        var beforeElapsedTime = _elapsedTime;
        // Several frames can pass in one update. With 0.1 s frames, index 0 and 0.25 s elapsed,
        // the loop steps to index 2 with 0.05 s left over.
        while (true) {
            var pattern = patterns[_index];
            if (_elapsedTime < pattern.duration) {
                // The sprite is reassigned only when the frame has changed.
                if (_index != beforeIndex) {
                    _sprite.sprite = patterns[_index].sprite;
                }
                break;
            }

            ++_index;
            if (_index >= patterns.Length) {
                _index = 0;

                // A non-looping animation stops here, which also resets the index and the elapsed
                // time.
                if (!_data.isLoop) {
                    stop();
                    break;
                }
            }

            _elapsedTime -= pattern.duration;

            // Coming back to the starting frame with unchanged time means a full cycle used no
            // time, as when every duration is 0, so the loop is cut off.
            if (_index == beforeIndex && _elapsedTime == beforeElapsedTime) {
                DebugUtil.error("Infinite Loop.");
                break;
            }
        }
    }
}
