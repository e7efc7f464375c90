/*
 * Portable item that, on use, puts a ResistElementStatusEffect for the item's element on the
 * player, with count and value1 as tolerance.
 */
using UnityEngine;

public class ResistElementItem : AbstractPortableElementItem {
	public ResistElementItem( ItemMasterData data ) : base( data ) {
	}

	public override ItemType type {
		get{ return ItemType.ResistElement; }
	}

	public uint tolerance {
		get{ return this.master.value1; }
	}

	public override ITask createTaskOnUse() {
		return this.player.createTaskOnAddStatusEffect(
			new ResistElementStatusEffect( this.count, this.element, this.tolerance )
		);
	}
}
