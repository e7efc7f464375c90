/*
 * Portable item that, on use, puts a WeaknessElementStatusEffect for the item's element on the
 * enemy, with count and value1 as tolerance.
 */
using UnityEngine;

public class WeaknessElementItem : AbstractPortableElementItem {
	public WeaknessElementItem( ItemMasterData data ) : base( data ) {
	}

	public override ItemType type {
		get{ return ItemType.WeaknessElement; }
	}

	public uint tolerance {
		get{ return this.master.value1; }
	}

	public override ITask createTaskOnUse() {
		TaskSystem tasks = new TaskSystem();
		tasks.add( this.enemy.createTaskOnAddStatusEffect(
			new WeaknessElementStatusEffect(
				this.count,
				this.element,
				this.tolerance
			)
		));
		return tasks;
	}
}
