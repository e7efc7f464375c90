/*
 * Base for items that report temporary as true and otherwise behave like AbstractItem.
 */
using UnityEngine;

public abstract class AbstractTemporaryItem : AbstractItem {

	public AbstractTemporaryItem(ItemMasterData data = null) : base(data) {}

	public override bool temporary {
		get {
			return true;
		}
	}
}
