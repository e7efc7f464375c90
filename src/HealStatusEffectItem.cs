/*
 * Support item that gives the player a HealStatusEffect built from count and value1 as the heal
 * value.
 */
using UnityEngine;

/// <summary>
/// (ステータス)回復道具(ステータスエフェクト).
/// 一定時間毎にHP回復(ステータスエフェクト).
/// </summary>
public class HealStatusEffectItem : AbstractPortableItem {

	public HealStatusEffectItem(ItemMasterData data) : base(data) {}

	public override ItemType type {
		get {
			return ItemType.HealStatusEffect;
		}
	}
	
	public uint healValue {
		get {
			return master.value1;
		}
	}
	
	public override ITask createTaskOnUse () {
		return player.createTaskOnAddStatusEffect(new HealStatusEffect(count, healValue));
	}
}
