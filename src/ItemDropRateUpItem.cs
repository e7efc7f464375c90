/*
 * Support item that gives the player an ItemDropRateUpStatusEffect built from count and value1 as
 * the ratio.
 */
using UnityEngine;

public class ItemDropRateUpItem : AbstractPortableItem {

	public ItemDropRateUpItem(ItemMasterData data) : base(data) {}

	public override ItemType type {
		get {
			return ItemType.ItemDropRateUp;
		}
	}

	public uint ratio {
		get {
			return master.value1;
		}
	}
	
	public override ITask createTaskOnUse () {
		return player.createTaskOnAddStatusEffect(new ItemDropRateUpStatusEffect(count, ratio));
	}
}
