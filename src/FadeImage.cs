/*
 * Fades a UI Image's color between two inspector colors over a set time, driven each frame from
 * Update. play fixes the from and to colors for one run and resets the clock. Update interpolates
 * until the duration passes, then stops and snaps to the run's end color. Reverse swaps the
 * direction, and stop can either freeze the color mid-fade or jump to the end.
 */
using UnityEngine;
using UnityEngine.UI;

public class FadeImage : MonoBehaviour
{
	//--------------------------------------------------------------------------------
	// For Inspector.
	//--------------------------------------------------------------------------------
	[SerializeField] private float _duration = 1.0f;
	public float duration { get { return _duration; } set { _duration = value; } }

	[SerializeField] private Color _startColor = Color.clear;
	public Color startColor { get { return _startColor; } set { _startColor = value; } }

	[SerializeField] private Color _endColor = Color.black;
	public Color endColor { get { return _endColor; } set { _endColor = value; } }

	[SerializeField] private bool _playOnAwake = false;
	public bool playOnAwake { get { return _playOnAwake; } }

	//--------------------------------------------------------------------------------
	// Life cycle.
	//--------------------------------------------------------------------------------
	protected void Awake()
	{
		_image = GetComponent<Image>();
		// play, Update and stop all use this Image, so it must sit on the same GameObject.
		DebugUtil.assert(_image != null, "_image is null.");

		// Starts from the start color rather than the image's current one; the color itself
		// changes only on the first Update.
		if(_playOnAwake) { play(false, false); }
	}
	//--------------------------------------------------------------------------------
	protected void Update()
	{
		if(!_playing) { return; }

		_elapsedTime += Time.smoothDeltaTime;
		// A zero duration goes straight to stop, so the division is never reached. Example:
		// duration 2 and elapsed 0.5 give ratio 0.25, a quarter of the way from start to end.
		if(_elapsedTime < _duration) {
			float timeRatio = Mathf.Clamp01(_elapsedTime/_duration);
			_image.color = Vector4.Lerp(_startColorOnPlay, _endColorOnPlay, timeRatio);
		} else {
			// Passing false snaps to the end color, since the last interpolated frame fell short
			// of it.
			stop(false);
		}
	}

	//--------------------------------------------------------------------------------
	// Accessors.
	//--------------------------------------------------------------------------------
	public bool isPlaying { get { return _playing; } }
	public UnityEngine.UI.Image image			{ get { return _image; } }

	//--------------------------------------------------------------------------------
	// Public methods.
	//--------------------------------------------------------------------------------
	public void play(bool reverse=false, bool startWithCurrentColor = true)
	{
		_playing = true;
		_elapsedTime = 0.0f;

		// NOTE:
		// - To begin at a given color on finish, not start with current color.
		// - In such case, the given color is either start color, end color.
		if(startWithCurrentColor) {
			_startColorOnPlay = _image.color;
		} else {
			_startColorOnPlay = reverse ? _endColor : _startColor;
		}
		_endColorOnPlay = reverse ? _startColor : _endColor;
	}
	//--------------------------------------------------------------------------------
	public void stop(bool endWithCurrentColor=true)
	{
		if(_playing) {
			_playing = false;

			// NOTE:
			// - To finish at a given color on finish, not end with current color.
			if(!endWithCurrentColor) {
				_image.color = _endColorOnPlay;
			}
		}
	}

	//--------------------------------------------------------------------------------
	// Privates.
	//--------------------------------------------------------------------------------
	private Image _image				= null;

	private bool  _playing				= false;
	private Color _startColorOnPlay;
	private Color _endColorOnPlay;
	private float _elapsedTime			= 0f;
}
