/// <summary>
/// (バトル)Count停止道具.
/// Count(ステータスエフェクト). 貫通.
/// </summary>
public class CountStopItem : AbstractPortableItem {
	
	public CountStopItem(ItemMasterData data) : base(data) {}

	public override ItemType type {
		get {
			return ItemType.CountStop;
		}
	}

	public override bool throwable {
		get {
			return true;
		}
	}
	
	/// <summary>
	/// The enemy's add-status task for a CountStopStatusEffect built from count is created at once,
	/// so the enemy is read when this method is called.
	/// </summary>
	public override ITask createTaskOnUse () {
		var tasks = new TaskSystem();
		tasks.add(enemy.createTaskOnAddStatusEffect(new CountStopStatusEffect(count)));
		return tasks;
	}
}
