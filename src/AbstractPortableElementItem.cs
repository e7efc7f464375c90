/*
 * Portable item base that adds the master's element, which attack items pass to enemy damage.
 */
using UnityEngine;

public abstract class AbstractPortableElementItem : AbstractPortableItem {

	public AbstractPortableElementItem(ItemMasterData data = null) : base(data) {}

	public ElementType element {
		get {
			return master.element;
		}
	}
}
