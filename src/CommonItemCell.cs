/*
 * Shows an item from CommonItemCellData. refresh builds a throwaway AbstractItem from the itemData
 * to get its name and cost, and passes the data's repository to the icon. The detail button calls
 * onClickDetail, which raises actionOnClickDetail with this cell.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// アイテムのアイコン, 名前, コストを表示する共通セル. 詳細ボタンを持つ.
/// </summary>
public class CommonItemCell : AbstractDataCell<CommonItemCellData> {
	//=========================================================================
	// 変数
	//=========================================================================
	[SerializeField]
	private ItemIcon _icon = null;

	[SerializeField]
	private Text _nameText = null;

	[SerializeField]
	private Text _costText = null;

	/// <summary>
	/// Starts as an empty handler, so onClickDetail can raise it when nothing has subscribed.
	/// </summary>
	private Action<CommonItemCell> _actionOnClickDetail = (CommonItemCell cell) => {};

	//=========================================================================
	// イベント
	//=========================================================================
	/// <summary>
	/// 詳細ボタン押下時.
	/// </summary>
	public event Action<CommonItemCell> actionOnClickDetail {
		add { this._actionOnClickDetail += value; }
		remove { this._actionOnClickDetail -= value; }
	}

	//=========================================================================
	// public
	//=========================================================================
	/// <summary>
	/// 詳細ボタン.
	/// </summary>
	public void onClickDetail() {
		this._actionOnClickDetail(this);
	}

	public override void refresh() {
		base.refresh();

		// An unidentified item shows its unidentified name and cost.
		var item = ItemFactory.createItem(this.data.itemData);
		// The icon gets the repository as well, so identified and unidentified data can draw
		// different backgrounds.
		this._icon.setup(this.data.itemData, this.data.repository);
		this._nameText.text = item.name;
		this._costText.text = item.cost.ToString();
	}

	//=========================================================================
	// Unity
	//=========================================================================
	protected override void Awake() {
		base.Awake();
		DebugUtil.assert(this._icon != null, "_icon is null.");
		DebugUtil.assert(this._nameText != null, "_nameText is null.");
		DebugUtil.assert(this._costText != null, "_costText is null.");
	}
}
