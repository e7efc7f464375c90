/// <summary>
/// Accessory base whose only addition is an element value, read from the item's master data on
/// every access; creating the effect is still left to subclasses.
/// </summary>
public abstract class AbstractElementAccessoryItem : AbstractAccessoryItem
{
	//--------------------------------------------------------------------------------
	// Life cycle.
	//--------------------------------------------------------------------------------
	public AbstractElementAccessoryItem(ItemMasterData data=null) : base(data)
	{
	}

	//--------------------------------------------------------------------------------
	// Accessors.
	//--------------------------------------------------------------------------------
	public ElementType element { get { return master.element; } }
}
