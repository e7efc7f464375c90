/*
 * Support item that gives the player an InvincibleStatusEffect built only from the item's count.
 */
using UnityEngine;

/// <summary>
/// (ステータス)無敵道具.
/// 無敵(ステータスエフェクト).
/// </summary>
public class InvincibleItem : AbstractPortableItem {

	public InvincibleItem(ItemMasterData data) : base(data) {}

	public override ItemType type {
		get {
			return ItemType.Invincible;
		}
	}

	public override ITask createTaskOnUse () {
		return player.createTaskOnAddStatusEffect(new InvincibleStatusEffect(count));
	}
}
