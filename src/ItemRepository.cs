/*
 * Where an item is held: unassigned, in the bag, or in the item box.
 */
#region ItemManagement

public enum ItemRepository {
	Unassigned,
	Bag,
	ItemBox,
}

#endregion
