/*
 * Support item that gives the player a MoneyUpStatusEffect built from count and value1 as the
 * ratio.
 */
using UnityEngine;

public class MoneyUpItem : AbstractPortableItem {

	public MoneyUpItem(ItemMasterData data) : base(data) {}

	public override ItemType type {
		get {
			return ItemType.MoneyUp;
		}
	}

	public uint ratio {
		get {
			return master.value1;
		}
	}
	
	public override ITask createTaskOnUse () {
		return player.createTaskOnAddStatusEffect(new MoneyUpStatusEffect(count, ratio));
	}
}
