/*
 * Emotion icon that follows a character on screen. setup picks one of the serialized sprites for
 * an EmotionType, and LateUpdate projects the target's balloon root through the current scene's
 * main camera into screen space. exit raises the exit flag; Update clears it once the exit state
 * is entered and destroys the object when that animation finishes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Balloon : AnimatorObject {
	private const string Bool_toExit = "toExit";

	[Serializable]
	private class Sprites {
		public Sprite surprise;
		public Sprite question;
		public Sprite surpriseQuestion;
		public Sprite anger;
		public Sprite heart;
		public Sprite shy;
		public Sprite sweat;
		public Sprite foggy;
		public Sprite silent;
	}

	[SerializeField]
	private Image _content = null;

	private Character _target;

	[SerializeField]
	private Sprites _sprites = new Sprites();

	private bool isExitAnimation { get{
		return this.currentAnimatorState.IsName( "Chara_Exit" );
	} }

	private bool toExitParameter {
		get{ return this.animator.GetBool( Balloon.Bool_toExit ); }
		set{ this.animator.SetBool( Balloon.Bool_toExit, value ); }
	}

	/// <summary>
	/// Setting the target moves the balloon at once instead of waiting for LateUpdate.
	/// </summary>
	public Character target {
		get{ return this._target; }
		set {
			this._target = value;
			this.updatePosition();
		}
	}

	/// <summary>
	/// None clears the sprite; an unlisted value only asserts and keeps the previous sprite.
	/// </summary>
	public void setup( EmotionType type ) {
		switch( type ) {
		case EmotionType.None:
			this._content.sprite = null;
			break;
		case EmotionType.Surprise:
			this._content.sprite = this._sprites.surprise;
			break;
		case EmotionType.Question:
			this._content.sprite = this._sprites.question;
			break;
		case EmotionType.SurprisedQuestion:
			this._content.sprite = this._sprites.surpriseQuestion;
			break;
		case EmotionType.Anger:
			this._content.sprite = this._sprites.anger;
			break;
		case EmotionType.Heart:
			this._content.sprite = this._sprites.heart;
			break;
		case EmotionType.Shy:
			this._content.sprite = this._sprites.shy;
			break;
		case EmotionType.Sweat:
			this._content.sprite = this._sprites.sweat;
			break;
		case EmotionType.Foggy:
			this._content.sprite = this._sprites.foggy;
			break;
		case EmotionType.Silent:
			this._content.sprite = this._sprites.silent;
			break;
		default:
			DebugUtil.assert( false, "Unexpected Type: " + type );
			break;
		}
	}

	public void exit() {
		this.toExitParameter = true;
	}

	protected override void Awake() {
		base.Awake();
		DebugUtil.assert( this._content != null, "_content is null." );
		this._content.sprite = null;
	}

	protected override void Start() {
		base.Start();
		// A negative world x scale would mirror the icon, so the content is flipped back once at
		// start.
		if( 0.0f > this.transform.lossyScale.x ) {
			this.turnOver();
		}
	}

	protected override void Update() {
		base.Update();
		if( this.isExitAnimation ) {
			this.toExitParameter = false;
			if( 1.0f <= this.currentAnimationTime ) {
				Destroy( this.gameObject );
			}
		}
	}

	private void LateUpdate() {
		this.updatePosition();
	}

	private void turnOver() {
		Vector3 scale = this._content.transform.localScale;
		scale.x *= -1.0f;
		this._content.transform.localScale = scale;
	}

	private void updatePosition() {
		// Unity's null check is also true for a destroyed target; the assignment drops that
		// reference, and the balloon then stays where it last was.
		if( this._target == null ) {
			this._target = null;
			return;
		}

		// Returning early without a scene or camera leaves the previous position in place.
		AbstractScene scene = SingletonGameObject<GameSceneManager>.instance.currentScene;
		if( scene == null ) {
			return;
		}
		Camera camera = scene.mainCamera;
		if( camera == null ) {
			return;
		}

		this.transform.position = camera.WorldToScreenPoint( this._target.balloonRoot.position );
	}
}
