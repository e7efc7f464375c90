/*
 * Back button driven by three animator triggers. open shows the sprite and plays the open
 * animation or jumps to idle; close plays the close animation or hides the sprite at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class BackButton : AnimatorObject {
	[SerializeField]
	private Image _sprite = null;

	protected const string Trigger_Open  = "toOpen";
	protected const string Trigger_Close = "toClose";
	protected const string Trigger_Idle  = "toIdle";

	private TaskQueue _taskQueue = new TaskQueue();

	public void open( bool skipAnimation = false ) {
		this._sprite.enabled = true;
		// All three triggers are cleared first, so a trigger left from an earlier call cannot fire
		// after the new one.
		this.resetTriggers();
		if( skipAnimation ) {
			this.animator.SetTrigger( BackButton.Trigger_Idle );
		} else {
			this.animator.SetTrigger( BackButton.Trigger_Open );
		}
	}

	public void close( bool skipAnimation = false ) {
		if( skipAnimation ) {
			// Skipping only hides the sprite and sets no trigger; the animated path leaves the
			// sprite enabled.
			this._sprite.enabled = false;
		} else {
			this.resetTriggers();
			this.animator.SetTrigger( BackButton.Trigger_Close );
		}
	}

	protected override void Awake() {
		base.Awake();
		DebugUtil.assert( this._sprite != null, "_sprite is null." );
	}

	protected override void Update() {
		base.Update();
		this._taskQueue.update();
	}

	private void resetTriggers() {
		this.animator.ResetTrigger( BackButton.Trigger_Open );
		this.animator.ResetTrigger( BackButton.Trigger_Close );
		this.animator.ResetTrigger( BackButton.Trigger_Idle );
	}
}
