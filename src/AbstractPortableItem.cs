/*
 * Base for items that report portable as true and otherwise behave like AbstractItem.
 */
using UnityEngine;

public abstract class AbstractPortableItem : AbstractItem {

	public AbstractPortableItem(ItemMasterData data = null) : base(data) {}

	public override bool portable {
		get {
			return true;
		}
	}
}
