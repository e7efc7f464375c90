/// <summary>
/// (ステータス)シールド回復道具.
/// </summary>
public class BarrierHealItem : AbstractPortableItem  {

	public BarrierHealItem(ItemMasterData data) : base(data) {}

	public override ItemType type {
		get {
			return ItemType.BarrierHeal;
		}
	}
	
	public uint healValue {
		get {
			return value1;
		}
	}
	
	/// <summary>
	/// When the task runs, adds value1 to the player's shield and shows the heal number and the
	/// heal effect on the player.
	/// </summary>
	public override ITask createTaskOnUse () {
		return new Task(()=> {
			player.shield += healValue;
			scene.addHealEffect(player, healValue);
			scene.addEffect(ResourcePath.Effect.Heal, player);
		});
	}
}
