/// <summary>
/// アニメーターで再生するエフェクト. 再生し終わると自身を破棄する.
/// </summary>
public class AnimatorEffect : AnimatorObject {
	//============================================================
	// UnityEngine.MonoBehaviour:基本
	//============================================================
	protected override void Update() {
		base.Update();

		// Destroys the object only outside a transition, once currentAnimationTime reaches 1.0.
		if(!this.isInTransition && this.currentAnimationTime >= 1.0f) {
			Destroy(this.gameObject);
		}
	}
}
