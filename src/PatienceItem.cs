/*
 * Support item that gives the player a PatienceStatusEffect built from the item's count alone.
 */
using UnityEngine;

public class PatienceItem : AbstractPortableItem {

	public PatienceItem(ItemMasterData data) : base(data) {}

	public override ItemType type {
		get {
			return ItemType.Patience;
		}
	}

	public override ITask createTaskOnUse () {
		return player.createTaskOnAddStatusEffect(new PatienceStatusEffect(count));
	}
}
