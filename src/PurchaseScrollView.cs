/*
 * Scroll view of PurchaseCell rows that shows only the rows matching the current category. It
 * relays each cell's detail click, count-up check and count change to its own subscribers.
 */
using System;
using UnityEngine;

/// <summary>
/// アイテムスクロールビュー派生クラス
/// </summary>
public class PurchaseScrollView : AbstractItemScrollView<PurchaseCell.Data, PurchaseCell> {
	Action<ItemData> _actionOnClickDetail = (data) => { };
	public event Action<ItemData> actionOnClickDetail {
		add { _actionOnClickDetail += value; }
		remove { _actionOnClickDetail -= value; }
	}

	/// <summary>
	/// As in the cell, the default returns true, and only the last subscriber's result reaches the
	/// cell.
	/// </summary>
	Func<PurchaseCell.Data, bool> _funcOnCountUp = (data) => { return true; };
	public event Func<PurchaseCell.Data, bool> funcOnCountUp {
		add { _funcOnCountUp += value; }
		remove { _funcOnCountUp -= value; }
	}

	Action<PurchaseCell.Data> _actionOnCountChanged = (data) => { };
	public event Action<PurchaseCell.Data> actionOnCountChanged {
		add { _actionOnCountChanged += value; }
		remove { _actionOnCountChanged -= value; }
	}

	/// <summary>
	/// Each cell is subscribed once when it is added, so its events reach this view's handlers.
	/// </summary>
	protected override void onAddCell(PurchaseCell cell) {
		base.onAddCell(cell);
		
		cell.actionOnClickDetail += onClickDetail;
		cell.funcOnCountUp += onCountUp;
		cell.actionOnCountChanged += onCountChanged;
	}

	protected override bool match(PurchaseCell.Data data) {
		// Invalid means no filter, so every product is shown.
		if (category == ItemCategory.Invalid) {
			return true;
		}

		// Otherwise a row matches only when its product's item category equals the selected tab.
		return data.product.item.category == category;
	}

	void onClickDetail(ItemData data) {
		_actionOnClickDetail(data);
	}

	bool onCountUp(PurchaseCell.Data data) {
		return _funcOnCountUp(data);
	}

	void onCountChanged(PurchaseCell.Data data) {
		_actionOnCountChanged(data);
	}
}
