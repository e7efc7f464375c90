/// <summary>
/// Portable item that gives the player a BarrierAccessoryEffect with value1 durability at the
/// item's level.
/// </summary>
public class BarrierItem : AbstractPortableItem {

	public BarrierItem(ItemMasterData data) : base(data) {}

	public override ItemType type {
		get {
			return ItemType.Barrier;
		}
	}
	
	public uint durability {
		get {
			return master.value1;
		}
	}
	
	public override ITask createTaskOnUse () {
		var tasks = new TaskQueue();
		
		tasks.add(()=> {
			var effect = new BarrierAccessoryEffect(durability, level);
			// The break handler that refreshes the accessory display is attached only when the
			// player accepts the effect.
			if (player.addAccessoryEffect(effect)) {
				effect.actionOnBroken += ()=> {
					scene.refreshAccessory();
				};
			}
		});

		return tasks;
	}
}
