/*
 * Support item whose use task is the player's own task for curing the Poison status effect.
 */
using UnityEngine;

/// <summary>
/// (ステータス)毒解除道具.
/// 毒(ステータスエフェクト)解除.
/// </summary>
public class CurePoisonItem : AbstractPortableItem {

	public CurePoisonItem(ItemMasterData data) : base(data) {}

	public override ItemType type {
		get {
			return ItemType.CurePoison;
		}
	}

	public override ITask createTaskOnUse () {
		return player.createTaskOnCureStatusEffect(StatusEffectType.Poison);
	}
}
