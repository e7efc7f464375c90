/// <summary>
/// Accessory item whose effect is an ItemDropRateUpAccessoryEffect with value1 as ratio. Using it
/// queues the base use task, then a hit on the enemy with value2 power after player.modifyPower, no
/// element and the master's effect.
/// </summary>
public class ItemDropRateUpAccessoryItem : AbstractAccessoryItem {

	public ItemDropRateUpAccessoryItem(ItemMasterData data) : base(data) {}

	public override ItemType type {
		get {
			return ItemType.Passive_ItemDropRateUp;
		}
	}
	
	public uint ratio {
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
		return new ItemDropRateUpAccessoryEffect(this, ratio);
	}
}
