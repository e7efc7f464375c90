using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 中身を積んで切り替える領域.
/// 一番上の中身だけを表示する. 切り替え中は前の中身を遷移の間だけ残す.
/// </summary>
public class SwitchingContent : MonoBehaviour {
	//=========================================================================
	// 変数
	//=========================================================================
	/// <summary>
	/// 切り替えにかかる時間.
	/// </summary>
	[SerializeField]
	private float _duration = 0.25f;

	/// <summary>
	/// 積まれた中身. 末尾が表示中.
	/// </summary>
	private List<RectTransform> _contents = new List<RectTransform>();

	/// <summary>
	/// 遷移が終わったら隠す中身.
	/// </summary>
	private RectTransform _leaving = null;

	/// <summary>
	/// 遷移の残り時間.
	/// </summary>
	private float _remainingTime = 0.0f;

	//=========================================================================
	// プロパティ
	//=========================================================================
	/// <summary>
	/// 表示中の中身. なければ null.
	/// </summary>
	public RectTransform current {
		get { return (this._contents.Count > 0) ? this._contents[this._contents.Count - 1] : null; }
	}

	public int count {
		get { return this._contents.Count; }
	}

	public bool isInTransition {
		get { return this._leaving != null; }
	}

	//=========================================================================
	// public
	//=========================================================================
	/// <summary>
	/// 中身を積んで表示する. 既に表示中なら何もせず false.
	/// </summary>
	public bool push(RectTransform content, bool skipAnimation = false) {
		if(content == this.current) {
			return false;
		}

		var previous = this.current;
		this._contents.Add(content);
		this.switchContent(previous, content, skipAnimation);
		return true;
	}

	/// <summary>
	/// 表示中の中身を下ろして, その下を表示する. 何も積まれていなければ false.
	/// </summary>
	public bool pop(bool skipAnimation = false) {
		if(this._contents.Count == 0) {
			return false;
		}

		var previous = this.current;
		this._contents.RemoveAt(this._contents.Count - 1);
		this.switchContent(previous, this.current, skipAnimation);
		return true;
	}

	//=========================================================================
	// Unity
	//=========================================================================
	private void Update() {
		if(this._leaving == null) {
			return;
		}

		this._remainingTime -= Time.deltaTime;
		if(this._remainingTime <= 0.0f) {
			this.endTransition();
		}
	}

	//=========================================================================
	// private
	//=========================================================================
	private void switchContent(RectTransform previous, RectTransform next, bool skipAnimation) {
		// A running transition ends at once before the next one starts.
		this.endTransition();

		if(next != null) {
			next.gameObject.SetActive(true);
		}

		if(previous != null && previous != next) {
			if(skipAnimation) {
				previous.gameObject.SetActive(false);
			} else {
				this._leaving = previous;
				this._remainingTime = this._duration;
			}
		}
	}

	private void endTransition() {
		if(this._leaving == null) {
			return;
		}

		// Shown again by a later push or pop during the transition.
		if(this._leaving != this.current) {
			this._leaving.gameObject.SetActive(false);
		}
		this._leaving = null;
		this._remainingTime = 0.0f;
	}
}
