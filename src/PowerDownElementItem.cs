/*
 * Throwable item that, on use, gives the enemy a PowerDownElementStatusEffect built from the
 * item's count, its element and value1 as the extra power.
 */
using UnityEngine;

public class PowerDownElementItem : AbstractPortableElementItem {
	public PowerDownElementItem( ItemMasterData data ) : base( data ) {
	}

	public override ItemType type {
		get{ return ItemType.PowerDownElement; }
	}

	public override bool throwable {
		get{ return true; }
	}

	public uint extraPower {
		get{ return this.master.value1; }
	}

	public override ITask createTaskOnUse() {
		TaskSystem tasks = new TaskSystem();
		tasks.add( this.enemy.createTaskOnAddStatusEffect(
			new PowerDownElementStatusEffect( this.count, this.element, this.extraPower )
		));
		return tasks;
	}
}
