/*
 * Binds one BattleItemData to a reused CommonItemCell and keeps the count label and the
 * unavailable mark current. setup picks which CommonItemCell data to build from the identification
 * state. refresh applies the tutorial availability to the canvas group, and Update repeats the
 * count step every frame. A detail click on the inner cell is raised again with this cell as its
 * argument, so listeners reach the battle data.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 戦闘中の道具一覧のセル. 道具と所持数を表示する.
/// チュートリアルで制限された道具は押せず, 必要なオーブが足りない道具には印を出す.
/// </summary>
public class BattleItemCell : AbstractDataCell<BattleItemData> {
	//=========================================================================
	// 変数
	//=========================================================================
	[SerializeField]
	private CommonItemCell _itemCell = null;

	/// <summary>
	/// 所持数文字.
	/// </summary>
	[SerializeField]
	private Text _countText = null;

	/// <summary>
	/// 今は使えない (オーブが足りない) 印.
	/// </summary>
	[SerializeField]
	private GameObject _unavailableIndicator = null;

	/// <summary>
	/// Starts as an empty handler, so raising it needs no null check when nothing has subscribed.
	/// </summary>
	private Action<BattleItemCell> _actionOnClickDetail = (BattleItemCell cell) => {};

	//=========================================================================
	// イベント
	//=========================================================================
	/// <summary>
	/// 詳細ボタン押下時.
	/// </summary>
	public event Action<BattleItemCell> actionOnClickDetail {
		add { this._actionOnClickDetail += value; }
		remove { this._actionOnClickDetail -= value; }
	}

	//=========================================================================
	// プロパティ
	//=========================================================================
	/// <summary>
	/// かばんの所持データ.
	/// </summary>
	public AbstractItemLocalData item {
		get { return this.data.item; }
	}

	/// <summary>
	/// 戦闘で使う道具.
	/// </summary>
	public AbstractItem battleItem {
		get { return this.data.battleItem; }
	}

	//=========================================================================
	// public
	//=========================================================================
	public override void setup(BattleItemData data) {
		base.setup(data);

		// An identified item is shown from its master data. An unidentified one is cast to
		// UnidentifiedItemLocalData and shown with the Bag repository, which sets its icon
		// background.
		if(data.item.isIdentified) {
			this._itemCell.setup(new CommonItemCellData(data.item.master));
		} else {
			this._itemCell.setup(new CommonItemCellData(data.item as UnidentifiedItemLocalData, ItemRepository.Bag));
		}
	}

	public override void refresh() {
		base.refresh();

		// Turning off both interactable and blocksRaycasts makes the cell ignore taps while
		// data.available is false.
		this.canvasGroup.interactable = this.data.available;
		this.canvasGroup.blocksRaycasts = this.data.available;

		this.refreshCount();
	}

	//=========================================================================
	// Unity
	//=========================================================================
	protected override void Awake() {
		base.Awake();
		DebugUtil.assert(this._itemCell != null, "_itemCell is null.");
		DebugUtil.assert(this._countText != null, "_countText is null.");
		DebugUtil.assert(this._unavailableIndicator != null, "_unavailableIndicator is null.");

		// Subscribed once in Awake, so forwarding keeps working for every data object later set on
		// this reused cell.
		this._itemCell.actionOnClickDetail += this.onClickDetail;
	}

	protected override void Update() {
		base.Update();

		// The count and the orbs change during the battle, so the cell follows them every frame.
		this.refreshCount();
	}

	//=========================================================================
	// private
	//=========================================================================
	private void refreshCount() {
		// Update can run before setup assigns data, so the count step returns early until then.
		if(this.data == null) {
			return;
		}

		// An unidentified item is always one.
		var item = this.data.item as ItemLocalData;
		// The as-cast gives null for any local data that is not ItemLocalData, and such data shows
		// 1 instead of a stored count.
		this._countText.text = (item != null ? item.count : 1).ToString();
		// Reads the battle item's own availability, not data.available. This mark follows the
		// orbs, while the canvas group follows the tutorial limit.
		this._unavailableIndicator.SetActive(!this.data.battleItem.available);
	}

	private void onClickDetail(CommonItemCell cell) {
		// Passes this cell rather than the inner CommonItemCell, so listeners can reach item and
		// battleItem.
		this._actionOnClickDetail(this);
	}
}
