/*
 * Adapts the saving scroll view to battle item rows. addData wraps bag local data in a
 * BattleItemData, and sort falls back to the local data's own ordering. Each new cell's detail
 * click is passed out through one view-level event. Listeners subscribe once to this view instead
 * of to every cell.
 */
using System;

/// <summary>
/// 戦闘中の道具一覧 (かばんの中身) のスクロールビュー.
/// </summary>
public class BattleItemScrollView : AbstractSavingScrollView<BattleItemData, BattleItemCell> {
	//=========================================================================
	// 変数
	//=========================================================================
	private Action<BattleItemCell> _actionOnClickDetail = (BattleItemCell cell) => {};

	//=========================================================================
	// イベント
	//=========================================================================
	/// <summary>
	/// セルの詳細ボタン押下時.
	/// </summary>
	public event Action<BattleItemCell> actionOnClickDetail {
		add { this._actionOnClickDetail += value; }
		remove { this._actionOnClickDetail -= value; }
	}

	//=========================================================================
	// public
	//=========================================================================
	/// <summary>
	/// かばんの所持データを追加し, その一覧データを返す.
	/// </summary>
	public BattleItemData addData(AbstractItemLocalData item, bool dirty = false) {
		// Returns the wrapper it created, so the caller can later set available or reach
		// battleItem for this row.
		var data = new BattleItemData(item);
		this.addData(data, dirty);
		return data;
	}

	/// <summary>
	/// 既定では所持データの順 (識別済みが先, 同じ種類ならアイテム ID 順).
	/// </summary>
	public override void sort(Comparison<BattleItemData> comparison = null) {
		if(comparison == null) {
			comparison = (l, r) => {
				// Relies on the CompareTo of AbstractItemLocalData. Any comparison the caller
				// passes replaces this one completely.
				return l.item.CompareTo(r.item);
			};
		}

		base.sort(comparison);
	}

	//=========================================================================
	// protected
	//=========================================================================
	protected override void onAddCell(BattleItemCell cell) {
		base.onAddCell(cell);

		// Hooked when each cell is added, so cells created later also pass their detail clicks
		// out.
		cell.actionOnClickDetail += this.onClickDetail;
	}

	//=========================================================================
	// private
	//=========================================================================
	private void onClickDetail(BattleItemCell cell) {
		// Passes on the BattleItemCell, so listeners get the row's item data directly.
		this._actionOnClickDetail(cell);
	}
}
