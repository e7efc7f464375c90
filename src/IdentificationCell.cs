/*
 * Selectable list cell for an item awaiting identification. It shows the item's icon, name, cost
 * and price, a check image for selection, and marker objects for where the item is stored. setup
 * and refresh redraw the item content, while select and unselect redraw only the check image and
 * markers. The icon is built and torn down with the cell's UI construct and destruct hooks.
 */
using UnityEngine;
using UnityEngine.UI;

public class IdentificationCell : AbstractSelectableDataCell<IdentificationData> {
	[SerializeField]
	private Text						_nameText			= null;
	[SerializeField]
	private Text						_costText			= null;
	[SerializeField]
	private Text						_priceText			= null;
	[SerializeField]
	private Image						_checkImage			= null;
	[SerializeField]
	private ItemIcon.Constructor		_icon				= new ItemIcon.Constructor();
	[SerializeField]
	private Transform[]					_bagIndicators		= new Transform[0];
	[SerializeField]
	private Transform[]					_boxIndicators		= new Transform[0];

	/** 鑑定アイテムのアイコン。 */
	public ItemIcon icon {
		get { return this._icon.child; }
	}

	public override void onSelect() {
		base.onSelect();
		this.refreshIndicators();
	}

	public override void onUnselect() {
		base.onUnselect();
		this.refreshIndicators();
	}

	public override void setup(IdentificationData data) {
		base.setup(data);
		this.refreshItem();
	}

	public override void refresh() {
		base.refresh();
		this.refreshItem();
	}

	protected override void Awake() {
		base.Awake();

		DebugUtil.assert(this.icon != null, "icon is null.");
		DebugUtil.assert(this._nameText != null, "_nameText is null.");
		DebugUtil.assert(this._costText != null, "_costText is null.");
		DebugUtil.assert(this._priceText != null, "_priceText is null.");
		DebugUtil.assert(this._checkImage != null, "_checkImage is null.");
	}

	protected override void onConstructUI() {
		base.onConstructUI();
		this._icon.construct();
	}

	protected override void onDestructUI() {
		base.onDestructUI();
		this._icon.destruct();
	}

	private void refreshItem() {
		// With no data the texts and icon keep whatever they showed before.
		if(this.data == null) {
			return;
		}

		// The icon receives the storage repository as well as the item data.
		this.icon.setup(this.data.unidentifiedItem.itemData, this.data.repository);

		// Name and cost come from an item object built from the unidentified record, not from the
		// record's fields directly.
		AbstractItem	item = ItemFactory.createUnidentifiedItem(this.data.unidentifiedItem);
		this._nameText.text = item.name;
		this._costText.text = item.cost.ToString();
		this._priceText.text = this.data.price.toCommaSeparatedString();

		// Markers are redrawn on each item refresh as well as on selection changes, so a
		// repository change shows up on refresh.
		this.refreshIndicators();
	}

	private void refreshIndicators() {
		// The check image follows the data's selected flag.
		this._checkImage.enabled = this.data.selected;
		
		// Each marker group is shown only for its own repository. A value that is neither Bag nor
		// ItemBox, such as Unassigned, hides both groups, and null entries in either array are
		// skipped.
		if(this.data.repository == ItemRepository.Bag) {
			foreach(var indicator in this._bagIndicators) {
				if(indicator != null) {
					indicator.gameObject.SetActive(true);
				}
			}
		} else {
			foreach(var indicator in this._bagIndicators) {
				if(indicator != null) {
					indicator.gameObject.SetActive(false);
				}
			}
		}

		if(this.data.repository == ItemRepository.ItemBox) {
			foreach(var indicator in this._boxIndicators) {
				if(indicator != null) {
					indicator.gameObject.SetActive(true);
				}
			}
		} else {
			foreach(var indicator in this._boxIndicators) {
				if(indicator != null) {
					indicator.gameObject.SetActive(false);
				}
			}
		}
	}
}
