/*
 * Animates an Image's fillAmount from the fill on screen toward a target value in 0..1 over a set
 * duration. Setting value clamps it, resets the elapsed time and starts from the fill shown at
 * that moment, so a change partway through an animation continues without a jump. Update advances
 * by Time.smoothDeltaTime and returns early once the shown value equals the target, while finish
 * jumps straight to the target. Subclasses react to a new target through onChangedValue and may
 * override applyDisplayedValue.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;


// UI ゲージ.
public class Gauge : MonoBehaviour
{
	//================================================================
	// ユーザ公開フィールド.
	//================================================================
	// 左右逆にして増減させるか.
	public bool inverse
	{
		get { return _inverse; }
		set { _inverse = value; }
	}

	// ゲージに使う画像.
	public Image image
	{
		get { return _image; }
		set { _image = value; }
	}

	// ゲージの時間.
	public float duration
	{
		get { return _duration; }
		set { _duration = value; }
	}

	// ゲージの値.
	public float value
	{
		get { return _value; }
		set
		{
			// Out-of-range input is clamped, so 1.5 stores 1 and -0.2 stores 0; setting the same
			// clamped value again neither restarts the animation nor calls onChangedValue.
			var newValue = Mathf.Clamp01(value);

			// 一時停止中に IEnumerator で値を変えてゲームが進行しない
			// ようになったので、ゲームが止まっている状態でも値が変わるように.
			if (_value != newValue)
			{
				_elapsedTime = 0.0f;
				// Starting from the shown value rather than the old target keeps the bar
				// continuous: shown 0.8 while moving from 1 to 0.5, a new target of 0.2 then runs
				// from 0.8 to 0.2.
				_lastValue = _displayedValue;
				_value = newValue;
				onChangedValue();
			}
		}
	}

	// 値を変えた時に実際に表示している値.
	public float displayedValue
	{
		get { return _displayedValue; }
	}

	// 値が最終的に表示されるまでにかかる比率.
	public float ratio
	{
		// Example: 0.05 s elapsed of a 0.1 s duration gives 0.5; any time past the duration stays
		// at 1.
		get { return Mathf.Clamp01(_elapsedTime / _duration); }
	}

	// 値の変化が終了したか.
	public bool finished
	{
		// Exact float equality holds because Update and finish copy _value into _displayedValue
		// when time runs out, instead of relying on the lerp to land on it.
		get { return _value == _displayedValue; }
	}


	//================================================================
	// ユーザ非公開フィールド.
	//================================================================
	// 左右を逆にして増減させるか.
	[SerializeField] bool _inverse;

	// ゲージに使う画像.
	[SerializeField] Image _image;

	// ゲージの時間.
	[SerializeField] float _duration = 0.1f;

	// 値を変えてから経過した時間.
	float _elapsedTime;

	// 現在の値.
	float _value = 1;

	// 値を変える前の、実際に表示されていた値.
	float _lastValue = 1;

	// 値を変えてから、実際に表示されている値.
	float _displayedValue = 1;


	protected float elapsedTime { get { return _elapsedTime; } }


	// 値の変化を強制的に終了させる.
	public void finish()
	{
		_displayedValue = _value;

		applyDisplayedValue();
	}


	//================================================================
	// Unity コールバック.
	//================================================================
	// 起動直後.
	protected virtual void Awake()
	{
		// Inspector で設定されていなければ自分から取得を試みる.
		if (_image == null)
		{
			_image = GetComponent<Image>();
		}
	}

	protected virtual void Start()
	{
		// The starting value is shown at once, with no animation.
		_displayedValue = _value;

		applyDisplayedValue();
	}

	// 更新.
	protected virtual void Update()
	{
		if (finished)
		{
			return;
		}

		_elapsedTime += Time.smoothDeltaTime;
		if (_elapsedTime >= _duration)
		{
			// Snapping to the target makes finished true on this frame, so later updates return
			// early.
			_displayedValue = _value;
		}
		else
		{
			_displayedValue = Mathf.Lerp(_lastValue, _value, ratio);
		}

		applyDisplayedValue();
	}


	// 実際の表示を更新する.
	protected virtual void applyDisplayedValue()
	{
		// Without an Image the shown value still advances; only drawing is skipped.
		if (_image == null)
		{
			return;
		}

		if (_inverse)
		{
			// Inverse draws the complement, so a value of 0.3 shows a fill of 0.7.
			_image.fillAmount = 1.0f - _displayedValue;
		}
		else
		{
			_image.fillAmount = _displayedValue;
		}
	}

	// 値を変えた時の動作.
	// 主に継承先で使用する.
	protected virtual void onChangedValue()
	{
	}
}
