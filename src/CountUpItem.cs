/// <summary>
/// 遅延道具.
/// 敵の動作遅延値(数値)を増す.
/// </summary>
public class CountUpItem : AbstractPortableItem {

	public CountUpItem(ItemMasterData data) : base(data) {}

	public override ItemType type {
		get {
			return ItemType.CountUp;
		}
	}

	public override bool throwable {
		get {
			return true;
		}
	}

	public uint countInfluence {
		get {
			return master.value1;
		}
	}

	/// <summary>
	/// Example: wait count 2 with countInfluence 3 becomes 5 when the task runs, and the popup
	/// shows 3.
	/// </summary>
	public override ITask createTaskOnUse () {
		return new Task(()=> {
			enemy.actionWaitCount += countInfluence;
			scene.addDebuffEffect(enemy, countInfluence);
			SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Battle_Debuff);
		});
	}
}
