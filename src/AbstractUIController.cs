/*
 * open and close set the opened flag at once, then hand the task from onOpen or onClose to
 * beginTransition. Update steps that task each frame until it finishes. endTransition then runs
 * onOpened or onClosed, followed by the matching event. A null task ends the transition within the
 * same call. Starting a new transition replaces the old task and its end action, so an interrupted
 * open never fires its opened callbacks.
 */
using System;
using UnityEngine;

/// <summary>
/// 開閉するUIのコントローラ.
/// onOpen/onClose が返すタスクが終わるまでが遷移中. タスクがなければその場で開閉する.
/// このクラス自体にはアニメーションがなく, そのまま使うとその場で開閉する.
/// </summary>
public class AbstractUIController : MonoBehaviour {
	//=========================================================================
	// 変数
	//=========================================================================
	private bool _opened = false;

	/// <summary>
	/// 遷移中のタスク.
	/// </summary>
	private ITask _transition = null;

	/// <summary>
	/// 遷移が終わった時の処理.
	/// </summary>
	private Action _actionOnEndTransition = null;

	/// <summary>
	/// Empty delegates, so the end-of-transition callbacks can be invoked without null checks.
	/// </summary>
	private Action _actionOnOpened = () => {};
	private Action _actionOnClosed = () => {};

	//=========================================================================
	// イベント
	//=========================================================================
	public event Action actionOnOpened {
		add { this._actionOnOpened += value; }
		remove { this._actionOnOpened -= value; }
	}

	public event Action actionOnClosed {
		add { this._actionOnClosed += value; }
		remove { this._actionOnClosed -= value; }
	}

	//=========================================================================
	// プロパティ
	//=========================================================================
	/// <summary>
	/// open から close までの間 true.
	/// </summary>
	public bool opened {
		get { return this._opened; }
	}

	public bool isInTransition {
		get { return this._transition != null; }
	}

	//=========================================================================
	// public
	//=========================================================================
	/// <summary>
	/// 開く. forced でなければ開いている時は何もしない.
	/// </summary>
	public void open(bool skipAnimation = false, bool forced = false) {
		// With forced, the open runs again even when already open, and forced is passed on to
		// onOpen.
		if(this._opened && !forced) {
			return;
		}

		this._opened = true;
		// onOpening exists only on the open path; close has no matching hook.
		this.onOpening();
		this.beginTransition(this.onOpen(skipAnimation, forced), () => {
			this.onOpened();
			this._actionOnOpened();
		});
	}

	/// <summary>
	/// 閉じる. forced でなければ閉じている時は何もしない.
	/// </summary>
	public void close(bool skipAnimation = false, bool forced = false) {
		if(!this._opened && !forced) {
			return;
		}

		this._opened = false;
		this.beginTransition(this.onClose(skipAnimation, forced), () => {
			this.onClosed();
			this._actionOnClosed();
		});
	}

	/// <summary>
	/// 遷移が終わるまで待つタスク.
	/// </summary>
	public ITask createWaitForEndTransitionTask() {
		return new Task(() => {
			return this.isInTransition ? TaskResult.Continue : TaskResult.Finished;
		});
	}

	//=========================================================================
	// Unity
	//=========================================================================
	protected virtual void Awake() {
	}

	protected virtual void Start() {
	}

	protected virtual void Update() {
		if(this._transition == null) {
			return;
		}

		this._transition.update();
		// Checked right after update, so a task that finishes on its first step ends the
		// transition in the same frame.
		if(this._transition.finished) {
			this.endTransition();
		}
	}

	//=========================================================================
	// protected
	//=========================================================================
	/// <summary>
	/// 開き始める時.
	/// </summary>
	protected virtual void onOpening() {
	}

	/// <summary>
	/// 開く. 遷移のタスクを返す. null ならその場で開き終わる.
	/// </summary>
	protected virtual ITask onOpen(bool skipAnimation, bool forced) {
		return null;
	}

	/// <summary>
	/// 開き終わった時.
	/// </summary>
	protected virtual void onOpened() {
	}

	/// <summary>
	/// 閉じる. 遷移のタスクを返す. null ならその場で閉じ終わる.
	/// </summary>
	protected virtual ITask onClose(bool skipAnimation, bool forced) {
		return null;
	}

	/// <summary>
	/// 閉じ終わった時.
	/// </summary>
	protected virtual void onClosed() {
	}

	//=========================================================================
	// private
	//=========================================================================
	/// <summary>
	/// 遷移を始める. 前の遷移は打ち切る.
	/// </summary>
	private void beginTransition(ITask task, Action actionOnEnd) {
		// Overwrites any running task and its end action, so the replaced transition's end
		// callbacks never run.
		this._transition = task;
		this._actionOnEndTransition = actionOnEnd;

		if(task == null) {
			this.endTransition();
		}
	}

	private void endTransition() {
		// The fields are cleared before the action runs, so an action that starts another
		// transition is not undone by this cleanup.
		var action = this._actionOnEndTransition;
		this._transition = null;
		this._actionOnEndTransition = null;
		action();
	}
}
