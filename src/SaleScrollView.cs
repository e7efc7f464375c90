/*
 * Scroll view of owned items that filters by repository and category and sorts by item order by
 * default. It forwards each cell's detail and count-change events to listeners through two public
 * events. Cells are hooked up as they are added. The private delegates start as empty lambdas, so
 * they can be invoked without a null check.
 */
using UnityEngine;
using System;

public class SaleScrollView : AbstractMyItemScrollView<MyItemData, SaleCell> {
    // アイテム詳細を要求したときに呼ばれる. 
    public event Action<ItemData> actionOnClickDetail {
        add {
            _actionOnClickDetail += value;
        }
        remove {
            _actionOnClickDetail -= value;
        }
    }

    // 選択個数を変更したときに呼ばれる.
    public event Action<MyItemData> actionOnCountChanged {
        add {
            _actionOnCountChanged += value;
        }
        remove {
            _actionOnCountChanged -= value;
        }
    }

    //=========================================================

    private Action<ItemData> _actionOnClickDetail = (data) => {
    };

    private Action<MyItemData> _actionOnCountChanged = (data) => {
    };

    //=========================================================

    /// セルが追加されたときの処理.
    protected override void onAddCell(SaleCell cell) {
        base.onAddCell(cell);
        // Every added cell reports to this view, which relays the events to subscribers of the
        // public events.
        cell.actionOnClickDetail += this.onClickDetail;
        cell.actionOnCountChanged += this.onCountChanged;
    }

    /// <summary>
    /// 指定用のデータを判定.
    /// </summary>
    /// <returns><c>true</c>, 条件が一致, <c>false</c>otherwise.</returns>
    /// <param name="data">Data.</param>
    protected override bool match(MyItemData data) {
        // 指定リポジトリにあるかどうか.
        if(repository != ItemRepository.Unassigned) {
            // Unassigned repository and Invalid category mean no filter on that field; an item
            // must pass both checks to be shown.
            if(data.repository != repository) {
                return false;
            }
        }

        // 指定カテゴリかどうか.
        if(category != ItemCategory.Invalid) {
            if(data.item.category != category) {
                return false;
            }
        }

        return true;
    }

    //----------------------------------------------------------

    public override void sort(Comparison<MyItemData> comparison = null) {
        // Without a given comparison, items are ordered by their own CompareTo.
        if(comparison == null) {
            comparison = (l, r) => {
                return l.item.CompareTo(r.item);
            };
        }

        base.sort(comparison);
    }

    //----------------------------------------------------------

    /// <summary>
    /// 詳細表示を要求したときの処理
    /// </summary>
    /// <param name="data">Data.</param>
    private void onClickDetail(ItemData data) {
        _actionOnClickDetail(data);
    }

    /// <summary>
    /// 個数を変更したときの処理.
    /// </summary>
    /// <param name="data">Data.</param>
    private void onCountChanged(MyItemData data) {
        _actionOnCountChanged(data);
    }
}
