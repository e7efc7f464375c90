/*
 * Support item that heals the player by value1 percent of maxHp, rounded to a whole number.
 */
using UnityEngine;

/// <summary>
/// (ステータス)回復道具(割合).
/// </summary>
public class HealRatioItem : AbstractPortableItem {

	public HealRatioItem(ItemMasterData data) : base(data) {}

	public override ItemType type {
		get {
			return ItemType.HealRatio;
		}
	}
	
	public uint ratio {
		get {
			return master.value1;
		}
	}
	
	public override ITask createTaskOnUse () {
		return new Task(()=> {
			// Example: ratio 30 with maxHp 250 gives 0.30 × 250 = 75.
			var hp = (uint) Mathf.RoundToInt(ratio * 0.01f * player.maxHp);
			player.hp += hp;
			scene.addHealEffect(player, hp);
			scene.addEffect(ResourcePath.Effect.Heal, player);
		});
	}
}
