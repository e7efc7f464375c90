/*
 * Single-element resist accessory whose passive effect uses the item's element with value1 as
 * tolerance. On use it runs the base task, then attacks the enemy in that element with value2
 * power.
 */
using UnityEngine;

public class ResistElementAccessoryItem : AbstractElementAccessoryItem {
	public ResistElementAccessoryItem( ItemMasterData data ) : base( data ) {
	}

	public override ItemType type {
		get{ return ItemType.Passive_ResistElement; }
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
			uint power = this.player.modifyPower( this.power );
			ResourcePath.Effect? effect = this.master.effect;
			// With no effect in the master data, the element's default attack effect is used.
			if( effect == null ) {
				effect = EffectTypeUtil.getDefaultAttackEffect( this.element );
			}
			tasks.add( this.enemy.createAttackedTask( effect, power, this.element ) );
		});
		return tasks;
	}

    protected override AbstractAccessoryEffect createEffect() {
		return new ResistElementAccessoryEffect( this, this.element, this.tolerance );
	}
}
