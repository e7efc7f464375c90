/// <summary>
/// Accessory item whose effect is a BarrierAccessoryEffect with value1 as durability. Its use task
/// queues the base use task, then a step that hits the enemy with value2 power, adjusted by
/// player.modifyPower, with no element and the master's effect.
/// </summary>
public class BarrierAccessoryItem : AbstractElementAccessoryItem {

	public BarrierAccessoryItem(ItemMasterData data) : base(data) {}

	public override ItemType type {
		get {
			return ItemType.Passive_Barrier;
		}
	}
	
	public uint durability {
		get {
			return master.value1;
		}
	}

	public uint power {
		get {
			return master.value2;
		}
	}

	public override ITask createTaskOnUse () {
		var tasks = new TaskQueue();
		
		tasks.add(base.createTaskOnUse());

		tasks.add(()=> {
			var power = player.modifyPower(this.power);
			var element = ElementType.None;
			var effect = master.effect;
			tasks.add(enemy.createAttackedTask(effect, power, element, 0));
		});

		return tasks;
	}
	
	protected override AbstractAccessoryEffect createEffect() {
		return new BarrierAccessoryEffect(this, durability);
	}
}
