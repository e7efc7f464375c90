/*
 * Base for animated characters drawn by one serialized SpriteRenderer: it swaps and mirrors that
 * sprite and builds polling tasks that end once the Animator is out of transition and in, or done
 * with, a normal or unique animation.
 */
using UnityEngine;

public abstract class AbstractCharacter : AnimatorObject {
	[SerializeField]
	private SpriteRenderer _spriteRenderer;
	
	protected AbstractCharacter() {
		// do nothing
	}
	
	
	//============================================================
	// 派生インスタンス変数
	//============================================================
	public Sprite sprite {
		get {
			return _spriteRenderer.sprite;
		}
	
		set {
			_spriteRenderer.sprite = value;
		}
	}
	
	/// <summary>
	/// Subclasses report whether the current state is the normal animation; the base answers true,
	/// so the unique-animation wait below never ends unless this is overridden.
	/// </summary>
	public virtual bool isNormalAnimation {
		get {
			return true;
		}
	}
	
	
	//============================================================
	// インスタンスメソッド
	//============================================================
	public void turnOver() {
		// Negating x mirrors the renderer; a second call restores the original facing.
		Vector3 scale = _spriteRenderer.transform.localScale;
		scale.x *= -1;
		_spriteRenderer.transform.localScale = scale;
	}
	
	public virtual ITask createWaitForNormalAnimationTask() {
		return new Task(delegate() {
			return (!isInTransition && isNormalAnimation) ? TaskResult.End : TaskResult.Continue;
		});
	}
	
	public virtual ITask createWaitForEndOfUniqueAnimationTask() {
		return new Task(delegate() {
			return (!isInTransition && !isNormalAnimation && currentAnimationTime >= 1) ? TaskResult.End : TaskResult.Continue;
		});
	}
	
	
	//============================================================
	// UnityEngine.MonoBehaviour:基本
	//============================================================
	protected override void Awake() {
		base.Awake();
		DebugUtil.assert(_spriteRenderer != null, "_spriteRenderer is null.");
	}
}
