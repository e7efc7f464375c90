/*
 * Base for town facility panels. It sends back-button presses to the town UI controller and tracks
 * one front view opened over the panel. It passes opened events on to that view, and when the
 * front layer closes it cleans the view, hides it and drops it. onClickOpenFrontUI records and
 * sets up the view before the front controller opens, and onClosedFront releases it afterwards.
 */
using UnityEngine;

public abstract class AbstractFacilityUI : AbstractUIComponent {
	private AbstractFacilityView	_currentFrontView = null;

	/// <summary>
	/// A plain cast, so it throws InvalidCastException if a non-town scene is current.
	/// </summary>
	protected new TownScene scene {
		get { return (TownScene)SingletonGameObject<GameSceneManager>.instance.currentScene; }
	}

	protected new TownUIController uiController {
		get { return (TownUIController)this.uiRoot.controller; }
	}

	public virtual void onClickBack() {
		if(!this.uiController.opened) {
			return;
		}

		SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Cancel);

		this.uiController.close();

		// Only leaving the whole facility saves; closing just the front layer does not.
		SingletonGameObject<DataManager>.instance.save();
	}

	public virtual void onClickFrontUIBack() {
		if(!this.uiController.opened) {
			return;
		}

		SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Cancel);
		this.uiController.frontController.close();
	}

	public virtual void onOpening() {}
	public virtual void onOpened() {
		if(this._currentFrontView != null) {
			this._currentFrontView.onOpened();
		}
	}
	public virtual void onClosed() {}

	public virtual void onOpenedFront() {
		if(this._currentFrontView != null) {
			this._currentFrontView.onOpened();
		}
	}

	public virtual void onClosedFront() {
		if(this._currentFrontView != null) {
			this._currentFrontView.clean();
			this._currentFrontView.gameObject.SetActive(false);
			this._currentFrontView = null;
		}
	}

	protected override void Awake() {
		base.Awake();
	}

	protected virtual void Update() {
	}

	protected virtual void onClickOpenFrontUI(AbstractFacilityView view, System.Action callback = null) {
		// Only one front view at a time: a request while the front layer is open is ignored, with
		// no sound.
		if(this.uiController.frontController.opened) {
			return;
		}

		SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Decide);

		// Recorded even when null, in which case the front layer opens with no view to notify or
		// clean.
		this._currentFrontView = view;
		if(view != null) {
			view.gameObject.SetActive(true);
			view.setup();
		}
		// The callback runs after the view is set up and before the front layer opens.
		if(callback != null) {
			callback();
		}
		this.uiController.frontController.open();
	}
}
