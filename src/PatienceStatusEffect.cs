/*
 * A status effect of type Patience, counted as a buff, that shows the Buff effect and a red heart
 * icon and overrides no battle behavior here.
 */
using UnityEngine;

public class PatienceStatusEffect : AbstractStatusEffect {
	public PatienceStatusEffect(StatusEffectLocalData data): base(data) {
		// do nothing
	}
	
	/// <summary>
	/// Only the wait count is taken; the three value slots are zero.
	/// </summary>
	public PatienceStatusEffect(uint waitCount): base(StatusEffectType.Patience, waitCount, 0, 0, 0) {
		// do nothing
	}
	
	public PatienceStatusEffect(StatusEffectMasterData data): base(data) {
		// do nothing
	}
	
	
	//============================================================
	// インスタンス変数:virtual
	//============================================================
	public override ResourcePath.Effect? effect {
		get {
			return ResourcePath.Effect.Buff;
		}
	}
	
	public override Sprite sprite {
		get {
			return reference.buff_heart_red;
		}
	}
}
