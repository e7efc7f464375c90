/*
 * Drinkable support item that gives the player an HpUpStatusEffect from count, value1 as extra HP
 * and value2 as heal value.
 */
using UnityEngine;

/// <summary>
/// ステータス道具(HP上昇).
/// 一定ターンのあいだ最大HPが増加し
/// さらにちょこっとだけ治る.
/// </summary>
public class HpUpItem : AbstractPortableItem {

	public HpUpItem(ItemMasterData data) : base(data) {}

	public override ItemType type {
		get {
			return ItemType.HpUp;
		}
	}

	/// <summary>
	/// Shares the drinkable flag with HpRatioUpItem.
	/// </summary>
	public override bool drinkable {
		get {
			return true;
		}
	}

	public uint extraHp {
		get {
			return master.value1;
		}
	}

	public uint healValue {
		get {
			return master.value2;
		}
	}

	public override ITask createTaskOnUse () {
		return player.createTaskOnAddStatusEffect(new HpUpStatusEffect(count, extraHp, healValue));
	}
}
