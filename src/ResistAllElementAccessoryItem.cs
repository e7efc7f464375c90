/*
 * Accessory whose passive effect grants value1 tolerance against all elements. On use it runs the
 * base use task, then strikes the enemy with value2 power as non-elemental damage.
 */
using UnityEngine;

public class ResistAllElementAccessoryItem : AbstractAccessoryItem {
	public ResistAllElementAccessoryItem( ItemMasterData data ) : base( data ) {
	}

	public override ItemType type {
		get{ return ItemType.Passive_ResistAllElement; }
	}

	public uint tolerance {
		get{ return this.master.value1; }
	}

	public uint power {
		get{ return this.master.value2; }
	}

	public override ITask createTaskOnUse() {
		TaskQueue tasks = new TaskQueue();
		tasks.add( base.createTaskOnUse() );
		tasks.add(()=>{
			// Power goes through the player's modifyPower only when this step runs, after the base
			// task.
			uint power = this.player.modifyPower( this.power );
			ElementType element = ElementType.None;
			ResourcePath.Effect? effect = this.master.effect;
			tasks.add( this.enemy.createAttackedTask( effect, power, element ) );
		});
		return tasks;
	}

    protected override AbstractAccessoryEffect createEffect() {
		return new ResistAllElementAccessoryEffect( this, this.tolerance );
	}
}
