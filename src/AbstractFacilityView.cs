/*
 * Base for views shown in a facility's front layer. setup calls clean first, so reopening a view
 * starts from a cleared state, and subclasses override the two as a pair.
 */
using UnityEngine;

public abstract class AbstractFacilityView : AbstractUIComponent {
	protected new TownScene scene {
		get { return (TownScene)SingletonGameObject<GameSceneManager>.instance.currentScene; }
	}

	protected new TownUIController uiController {
		get { return (TownUIController)this.uiRoot.controller; }
	}

	public virtual void onOpened() {
	}

	public virtual void setup() {
		this.clean();
	}

	public virtual void clean() {
	}

	protected override void Awake() {}
	protected virtual void Start() {}
	protected virtual void Update() {}
}
