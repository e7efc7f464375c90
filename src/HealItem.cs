/// <summary>
/// (ステータス)回復道具.
/// </summary>
public class HealItem : AbstractPortableItem {

	public HealItem(ItemMasterData data) : base(data) {}

	public override ItemType type {
		get {
			return ItemType.Heal;
		}
	}
	
	public uint healValue {
		get {
			return value1;
		}
	}
	
	/// <summary>
	/// When the task runs, adds value1 to the player's hp, then shows the heal number and the heal
	/// effect.
	/// </summary>
	public override ITask createTaskOnUse () {
		return new Task(()=> {
			player.hp += healValue;
			scene.addHealEffect(player, healValue);
			scene.addEffect(ResourcePath.Effect.Heal, player);
		});
	}
}
