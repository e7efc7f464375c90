/*
 * Extends Character only so it can destroy its own GameObject once the exit animation has run out.
 */
using UnityEngine;

/// <summary>
/// ダンジョンの宝箱.
/// シーンが揺らして開け, 退場させた後は参照を手放すので, 退場し終えたら自身を破棄する.
/// </summary>
public class DungeonTreasure : Character {
	//=========================================================================
	// Unity
	//=========================================================================
	protected override void Update() {
		base.Update();

		// Checked every frame. Destruction happens on the first frame that the exit animation time
		// reaches 1.0.
		if(this.isExitAnimation && this.currentAnimationTime >= 1.0f) {
			Destroy(this.gameObject);
		}
	}
}
