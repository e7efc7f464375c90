/// <summary>
/// Throwable interference item that gives the enemy a CriticalDownStatusEffect built from count and
/// value1 as extraCritical.
/// </summary>
public class CriticalDownItem : AbstractPortableItem {

	public CriticalDownItem(ItemMasterData data) : base(data) {}

	public override ItemType type {
		get {
			return ItemType.CriticalDown;
		}
	}
	
	public override bool throwable {
		get {
			return true;
		}
	}
	
	public uint extraCritical {
		get {
			return master.value1;
		}
	}
	
	public override ITask createTaskOnUse () {
		// The enemy is read now, when the task is built.
		var tasks = new TaskSystem();
		tasks.add(enemy.createTaskOnAddStatusEffect(new CriticalDownStatusEffect(count, extraCritical)));
		return tasks;
	}
}
