/*
 * Support item that gives the player an ExpUpStatusEffect built from count and value1 as the
 * ratio.
 */
using UnityEngine;

public class ExpUpItem : AbstractPortableItem {

	public ExpUpItem(ItemMasterData data) : base(data) {}

	public override ItemType type {
		get {
			return ItemType.ExpUp;
		}
	}

	public uint ratio {
		get {
			return master.value1;
		}
	}
	
	public override ITask createTaskOnUse () {
		return player.createTaskOnAddStatusEffect(new ExpUpStatusEffect(count, ratio));
	}
}
