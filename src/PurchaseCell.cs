/*
 * One row of the purchase list, showing a product, its price, how many are owned in the bag and
 * the box, and a chosen purchase count from 0 to 99. countUp and countDown check the limits, the
 * availability rule and the funcOnCountUp hook before changing the count, then raise
 * actionOnCountChanged. Special-category products hide the possession counts and can show a
 * sold-out marker instead.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 購入画面のセル
/// </summary>
public class PurchaseCell : AbstractDataCell<PurchaseCell.Data> {
	/// <summary>
	/// The chosen count is stored here rather than in the cell, and count reads and writes it
	/// through data.
	/// </summary>
	public class Data {
		ProductData _product;
		uint _selectedCount;

		public Data(ProductData product, uint selectedCount = 0) {
			_product = product;
			_selectedCount = selectedCount;
		}

		public ProductData product {
			get { return _product; }
		}

		public uint selectedCount {
			get { return _selectedCount; }
			set { _selectedCount = value; }
		}
	}

	[SerializeField]
	CommonItemCell _itemCell = null;

	[SerializeField]
	Text _priceText = null;
	
	[SerializeField]
	Transform _possessionRoot = null;

	[SerializeField]
	Text _countInBagText = null;

	[SerializeField]
	Text _countInBoxText = null;

	[SerializeField]
	Text _countText = null;

	[SerializeField]
	Transform _newIndicator = null;

	[SerializeField]
	Transform _soldOutIndicator = null;

	Action<ItemData> _actionOnClickDetail = (data) => { };
	public event Action<ItemData> actionOnClickDetail {
		add { _actionOnClickDetail += value; }
		remove { _actionOnClickDetail -= value; }
	}

	/// <summary>
	/// The default handler returns true; because this is a multicast Func, invoking it returns only
	/// the last subscriber's result.
	/// </summary>
	Func<Data, bool> _funcOnCountUp = (data) => { return true; };
	public event Func<Data, bool> funcOnCountUp {
		add { _funcOnCountUp += value; }
		remove { _funcOnCountUp -= value; }
	}

	Action<Data> _actionOnCountChanged = (data) => { };
	public event Action<Data> actionOnCountChanged {
		add { _actionOnCountChanged += value; }
		remove { _actionOnCountChanged -= value; }
	}

	/// <summary>
	/// The setter writes into data and redraws the count text at once.
	/// </summary>
	public uint count {
		get { return data.selectedCount; }
		set {
			data.selectedCount = value;
			refreshCount();
		}
	}

	public void onClickCountUp() {
		if (countUp()) {
			SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Select);
		} else {
			SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Unavailable);
		}
	}
	
	public void onClickCountDown() {
		if (countDown()) {
			SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Select);
		} else {
			SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Unavailable);
		}
	}
	
	public void onHoldCountUp() {
		onClickCountUp();
	}
	
	public void onHoldCountDown() {
		onClickCountDown();
	}

	/// <summary>
	/// Checks run in order: the 99 limit, then the availability rule, then the external hook. For
	/// example, 98 can rise to 99, but 99 is refused.
	/// </summary>
	public bool countUp() {
		if (count >= 99) {
			return false;
		}

		if (! checkAvailableProduct(data.product.item)) {
			return false;
		}

		if (! _funcOnCountUp(data)) {
			return false;
		}

		count += 1;

		// イベント通知
		_actionOnCountChanged(data);

		refreshCount();

		return true;
	}

	public bool countDown() {
		// The count is unsigned, so the zero check keeps it from wrapping.
		if (count == 0) {
			return false;
		}

		count -= 1;
		
		// イベント通知
		_actionOnCountChanged(data);

		refreshCount();

		return true;
	}

	/// <summary>
	/// The new marker is shown when the product's group is listed in newProductGroups.
	/// </summary>
	public override void setup(Data data) {
		base.setup(data);

		_itemCell.setup(new CommonItemCellData(data.product.item));
		_priceText.text = data.product.price.toCommaSeparatedString();

		var playData = SingletonGameObject<DataManager>.instance.playData;

		// 新商品フラグ管理
		_newIndicator.gameObject.SetActive(playData.newProductGroups.Contains(data.product.group));
		
		// 特別アイテムに対する表示分岐
		if (data.product.item.category == ItemCategory.Special) {
			_possessionRoot.gameObject.SetActive(false);

			// 売り切れインジケータ
			bool soldOut = !checkAvailableProduct(data.product.item, true);
			_soldOutIndicator.gameObject.SetActive(soldOut);
		} else {
			_possessionRoot.gameObject.SetActive(true);

			// 売り切れは表示しない
			_soldOutIndicator.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// The bag and box counts look up identified items by the product master's itemKey.
	/// </summary>
	public override void refresh() {
		base.refresh();

		var playData = SingletonGameObject<DataManager>.instance.playData;
		_countInBagText.text = playData.itemsInBag.getIdentifiedItemCount(data.product.master.itemKey).ToString();
		_countInBoxText.text = playData.itemsInBox.getIdentifiedItemCount(data.product.master.itemKey).ToString();

		refreshCount();
	}

	protected override void Awake() {
		base.Awake();
		
		DebugUtil.assert(_itemCell != null, "_itemCell is null.");
		DebugUtil.assert(_priceText != null, "_priceText is null.");
		DebugUtil.assert(_possessionRoot != null, "_possessionRoot is null.");
		DebugUtil.assert(_countInBagText != null, "_countInBagText is null.");
		DebugUtil.assert(_countInBoxText != null, "_countInBoxText is null.");
		DebugUtil.assert(_countText != null, "_countText is null.");
		DebugUtil.assert(_newIndicator != null, "_newIndicator is null.");
		DebugUtil.assert(_soldOutIndicator != null, "_soldOutIndicator is null.");

		_itemCell.actionOnClickDetail += onClickDetail;
	}

	void refreshCount() {
		_countText.text = count.ToString();
	}

	void onClickDetail(CommonItemCell cell) {
		_actionOnClickDetail(cell.data.itemData);
	}

	/// 購入に関係する値での在庫判定のため、`=` が挟まるのは正常
	bool checkAvailableProduct(ItemMasterData data, bool ignoreCount = false) {
		if (data.category == ItemCategory.Special) {
			// 個数判定
			if (! ignoreCount && count > 0) {
				return false;
			}
			
			var playData = SingletonGameObject<DataManager>.instance.playData;
			if (data.level <= playData.bagCapacityLevel) {
				// もう保持限界
				return false;
			}
		}

		return true;
	}
}
