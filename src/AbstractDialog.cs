/*
 * Awake makes the dialog transparent, and Start fades it to opaque over transitionDuration before
 * setting opened. close fades it back to transparent, then destroys the dialog and its background
 * and fires actionOnClosed. close may be called before Start runs; _closing then keeps Start from
 * fading in. Input is accepted only between opened and closing, and only while the CanvasGroup
 * blocks raycasts. onOpenChildDialog switches raycasts off and onCloseChildDialog restores them.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// ダイアログの基底.
/// UIRoot.createDialog で背景の前に生成され, Start でフェードインして開き,
/// close でフェードアウトして破棄された後に actionOnClosed を呼ぶ.
/// </summary>
public abstract class AbstractDialog : AbstractUIComponent {
	//=========================================================================
	// 定数
	//=========================================================================
	/// <summary>
	/// 開閉にかかる時間.
	/// </summary>
	private const float transitionDuration = 0.2f;

	//=========================================================================
	// 変数
	//=========================================================================
	private CanvasGroup _canvasGroup;

	/// <summary>
	/// 背面のダイアログ背景.
	/// </summary>
	private DialogBackground _background;

	/// <summary>
	/// _opened is set only at the end of the fade-in, and _closing is never reset in this class
	/// once set.
	/// </summary>
	private bool _opened = false;
	private bool _closing = false;

	/// <summary>
	/// 子ダイアログを開く前の入力可否.
	/// </summary>
	private bool _blocksRaycastsBeforeChild = true;

	/// <summary>
	/// Starts as an empty delegate so it can be invoked without a null check.
	/// </summary>
	private Action _actionOnClosed = () => {};

	//=========================================================================
	// イベント
	//=========================================================================
	/// <summary>
	/// 閉じて破棄された後に一度だけ呼ばれる.
	/// </summary>
	public event Action actionOnClosed {
		add { this._actionOnClosed += value; }
		remove { this._actionOnClosed -= value; }
	}

	//=========================================================================
	// プロパティ
	//=========================================================================
	public CanvasGroup canvasGroup {
		get { return this._canvasGroup; }
	}

	public DialogBackground background {
		get { return this._background; }
		set { this._background = value; }
	}

	/// <summary>
	/// 開き終わってから閉じ始めるまで true.
	/// </summary>
	public bool opened {
		get { return this._opened; }
	}

	public bool closing {
		get { return this._closing; }
	}

	//=========================================================================
	// public
	//=========================================================================
	/// <summary>
	/// 閉じる. 閉じている最中の呼び出しは無視する.
	/// </summary>
	public void close(bool skipAnimation = false) {
		if(this._closing) {
			return;
		}

		this._closing = true;
		this._opened = false;
		// Stops a running fade-in and any pending delayedAction, so neither fires after closing
		// starts.
		this.StopAllCoroutines();

		if(skipAnimation) {
			this.onClosed();
		} else {
			// The fade starts from the current alpha, so closing in the middle of the fade-in
			// continues from wherever that fade had reached.
			this.StartCoroutine(this.fade(0.0f, this.onClosed));
		}
	}

	/// <summary>
	/// 閉じるボタン.
	/// </summary>
	public virtual void onClickClose() {
		if(!this.acceptsInput()) {
			return;
		}

		SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Cancel);
		this.close();
	}

	/// <summary>
	/// delay 秒後に action を呼ぶ. 閉じ始めると呼ばれない.
	/// </summary>
	public void delayedAction(Action action, float delay) {
		this.StartCoroutine(this.delayedActionCoroutine(action, delay));
	}

	//=========================================================================
	// Unity
	//=========================================================================
	protected override void Awake() {
		base.Awake();

		this._canvasGroup = GetComponent<CanvasGroup>();
		if(this._canvasGroup == null) {
			this._canvasGroup = this.gameObject.AddComponent<CanvasGroup>();
		}
		// Starts invisible so the fade-in in Start goes from 0 to 1.
		this._canvasGroup.alpha = 0.0f;
	}

	protected virtual void Start() {
		if(!this._closing) {
			this.StartCoroutine(this.fade(1.0f, () => {
				this._opened = true;
				this.onOpened();
			}));
		}
	}

	//=========================================================================
	// protected
	//=========================================================================
	/// <summary>
	/// 開き終わった時.
	/// </summary>
	protected virtual void onOpened() {
	}

	/// <summary>
	/// ボタンを受け付けるか. 開閉中と子ダイアログを開いている間は受け付けない.
	/// </summary>
	protected bool acceptsInput() {
		return this._opened && !this._closing && this._canvasGroup.blocksRaycasts;
	}

	/// <summary>
	/// 登録された全てを呼び, 全てが true (登録なしを含む) なら true.
	/// </summary>
	protected static bool invokeAll(Func<bool> actions) {
		bool result = true;
		if(actions != null) {
			// Example: handlers returning true, false and true give false, and all three still
			// run.
			foreach(Func<bool> action in actions.GetInvocationList()) {
				result &= action();
			}
		}
		return result;
	}

	protected override void onOpenChildDialog() {
		base.onOpenChildDialog();

		// The previous value is saved so that a dialog whose raycasts were already off stays off
		// after the child closes.
		this._blocksRaycastsBeforeChild = this._canvasGroup.blocksRaycasts;
		this._canvasGroup.blocksRaycasts = false;
	}

	protected override void onCloseChildDialog() {
		base.onCloseChildDialog();

		this._canvasGroup.blocksRaycasts = this._blocksRaycastsBeforeChild;
	}

	//=========================================================================
	// private
	//=========================================================================
	/// <summary>
	/// 背景ごと破棄してから actionOnClosed を呼ぶ.
	/// </summary>
	private void onClosed() {
		if(this._background != null) {
			Destroy(this._background.gameObject);
		}
		Destroy(this.gameObject);

		// The handlers are replaced with an empty delegate before the call, so they cannot run a
		// second time.
		var action = this._actionOnClosed;
		this._actionOnClosed = () => {};
		action();
	}

	private IEnumerator fade(float alpha, Action callback) {
		float from = this._canvasGroup.alpha;
		float elapsedTime = 0.0f;
		var task = new Task(() => {
			elapsedTime += Time.deltaTime;
			// Mathf.Lerp clamps t to 1, so the last step lands exactly on the target; for example,
			// 0.25s elapsed over 0.2s gives t=1.25 and alpha equal to the target.
			this._canvasGroup.alpha = Mathf.Lerp(from, alpha, elapsedTime / transitionDuration);
			return (elapsedTime >= transitionDuration) ? TaskResult.Finished : TaskResult.Continue;
		});

		// The first update runs one frame after the coroutine starts, so the fade begins on the
		// next frame.
		while(!task.finished) {
			yield return null;
			task.update();
		}

		callback();
	}

	private IEnumerator delayedActionCoroutine(Action action, float delay) {
		yield return new WaitForSeconds(delay);

		action();
	}
}
