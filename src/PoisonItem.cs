/// <summary>
/// (バトル)毒道具.
/// 毒(ステータスエフェクト). 貫通.
/// </summary>
public class PoisonItem : AbstractPortableItem {

	public PoisonItem(ItemMasterData data) : base(data) {}

	public override ItemType type {
		get {
			return ItemType.Poison;
		}
	}

	public override bool throwable {
		get {
			return true;
		}
	}

	public uint damageValue {
		get {
			return master.value1;
		}
	}
	
	/// <summary>
	/// The enemy's add-status task for a PoisonStatusEffect from count and value1 damage is created
	/// immediately, so the enemy is read when this method is called.
	/// </summary>
	public override ITask createTaskOnUse () {
		var tasks = new TaskSystem();
		tasks.add(enemy.createTaskOnAddStatusEffect(new PoisonStatusEffect(count, damageValue)));
		return tasks;
	}
}
