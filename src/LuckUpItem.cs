/// <summary>
/// Support item that gives the player a LuckUpStatusEffect from count and value1 as extra luck.
/// </summary>
public class LuckUpItem : AbstractPortableItem {

	public LuckUpItem(ItemMasterData data) : base(data) {}

	public override ItemType type {
		get {
			return ItemType.LuckUp;
		}
	}
	
	public uint extraLuck {
		get {
			return master.value1;
		}
	}
	
	public override ITask createTaskOnUse () {
		return player.createTaskOnAddStatusEffect(new LuckUpStatusEffect(count, extraLuck));
	}
}
