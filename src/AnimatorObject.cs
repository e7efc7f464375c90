/*
 * Wraps a serialized Animator for subclasses, exposing base-layer (index 0) state, clip and
 * transition queries plus a polling task that finishes once the current state has played through.
 * Awake only asserts that the Animator is assigned, and Start and Update are empty virtual hooks
 * for subclasses.
 */
using UnityEngine;

public abstract class AnimatorObject : MonoBehaviour {
	[SerializeField]
	private Animator _animator;
	
	protected AnimatorObject() {
		// do nothing
	}
	
	
	//============================================================
	// 派生インスタンス変数
	//============================================================
	protected Animator animator {
		get {
			return _animator;
		}
	}
	
	public bool isInTransition {
		get {
			return _animator.IsInTransition(0);
		}
	}
	
	public AnimatorClipInfo[] currentAnimatorClips {
		get {
			return _animator.GetCurrentAnimatorClipInfo(0);
		}
	}
	
	public AnimatorStateInfo currentAnimatorState {
		get {
			return _animator.GetCurrentAnimatorStateInfo(0);
		}
	}
	
	public AnimatorClipInfo[] nextAnimatorClips {
		get {
			return _animator.GetNextAnimatorClipInfo(0);
		}
	}
	
	public AnimatorStateInfo nextAnimatorState {
		get {
			return _animator.GetNextAnimatorStateInfo(0);
		}
	}
	
	/// <summary>
	/// Unity's normalizedTime counts whole playthroughs in its integer part, so 1.5 means the clip
	/// has played once and is halfway through again.
	/// </summary>
	public float currentAnimationTime {
		get {
			return currentAnimatorState.normalizedTime;
		}
	}
	
	public float nextAnimationTime {
		get {
			return nextAnimatorState.normalizedTime;
		}
	}
	
	
	//============================================================
	// インスタンスメソッド
	//============================================================
	public bool isCurrentAnimation(string name) {
		return currentAnimatorState.IsName(name);
	}
	
	public bool isNextAnimation(string name) {
		return nextAnimatorState.IsName(name);
	}
	
	/// <summary>
	/// Requiring no transition keeps a blend between states from ending the wait early; a looping
	/// clip passes the check once its first full play is done.
	/// </summary>
	public virtual ITask createWaitForEndOfAnimationTask() {
		return new Task(delegate() {
			return (!isInTransition && currentAnimationTime >= 1) ? TaskResult.End : TaskResult.Continue;
		});
	}
	
	
	//============================================================
	// UnityEngine.MonoBehaviour:基本
	//============================================================
	protected virtual void Awake() {
		DebugUtil.assert(_animator != null, "_animator is null.");
	}
	
	protected virtual void Start() {
		// do nothing
	}
	
	protected virtual void Update() {
		// do nothing
	}
}
