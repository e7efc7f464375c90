/*
 * Drinkable support item that gives the player an HpRatioUpStatusEffect from count, value1 as
 * ratio and value2 as heal value.
 */
using UnityEngine;

/// <summary>
/// ステータス道具(割合でHP上昇).
/// 一定ターンのあいだ割合で最大HPが増加し
/// さらにちょこっとだけ治る.
/// </summary>
public class HpRatioUpItem : AbstractPortableItem {

	public HpRatioUpItem(ItemMasterData data) : base(data) {}

	public override ItemType type {
		get {
			return ItemType.HpRatioUp;
		}
	}

	/// <summary>
	/// Drinkable, unlike the plain heal items, which keep the false default.
	/// </summary>
	public override bool drinkable {
		get {
			return true;
		}
	}

	public uint ratio {
		get {
			return master.value1;
		}
	}

	public uint healValue {
		get {
			return master.value2;
		}
	}

	public override ITask createTaskOnUse() {
		return player.createTaskOnAddStatusEffect(new HpRatioUpStatusEffect(count, ratio, healValue));
	}
}
