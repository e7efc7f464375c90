/// <summary>
/// (バトル)Countダウン道具
/// 敵の動作遅延値(数値)を減らす
/// </summary>
public class CountDownItem : AbstractPortableItem {

	public CountDownItem(ItemMasterData data) : base(data) {}

	public override ItemType type {
		get {
			return ItemType.CountDown;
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
	/// Example: wait count 5 with countInfluence 3 leaves 2, while wait count 2 with influence 3
	/// becomes 0.
	/// </summary>
	public override ITask createTaskOnUse () {
		return new Task(()=> {
			// 遅延値がCountInfluence以下になったときには遅延値を0にする.
			//アップを防ぐため
			if (enemy.actionWaitCount > countInfluence) {
				enemy.actionWaitCount -= countInfluence;
			} else {
				enemy.actionWaitCount = 0;
			}
			// The debuff popup shows the full countInfluence value whether or not the wait count
			// was cut to 0.
			scene.addDebuffEffect(enemy, countInfluence);
			SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Battle_Buff);
		});
	}
}
