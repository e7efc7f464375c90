/*
 * Lists the player's items. match filters by the current repository and category, and sort
 * defaults to the items' own CompareTo. Each added cell's detail-click and count-changed events
 * are relayed through this view's own events, so a listener subscribes once here rather than to
 * every cell.
 */
using System;
using UnityEngine;

/// <summary>
/// 所持アイテム用スクロールビュー。
/// </summary>
public class MyItemScrollView : AbstractMyItemScrollView<MyItemData, MyItemCell>
{
    /// <summary>詳細表示がクリックされた時のアクション。</summary>
    Action<ItemData> _actionOnClickDetail = (ItemData data) =>
        {
            // 特に何もしない。
        };

    /// <summary>カウントが変化した時のアクション。</summary>
    Action<MyItemData> _actionOnCountChanged = (MyItemData data) =>
        {
            // 特に何もしない。
        };

    /// <summary>
    /// 詳細表示がクリックされたときに呼び出されるアクション。
    /// </summary>
    public event Action<ItemData> actionOnClickDetail
    {
        // The backing delegates start as empty lambdas, so relaying works even with no
        // subscribers.
        add { _actionOnClickDetail += value; }
        remove { _actionOnClickDetail -= value; }
    }

    /// <summary>
    /// カウントが変化したときに呼び出されるアクション。
    /// </summary>
    public event Action<MyItemData> actionOnCountChanged
    {
        add { _actionOnCountChanged += value; }
        remove { _actionOnCountChanged -= value; }
    }

    /// <summary>
    /// セルを追加した時に呼び出される処理。子クラス側で実装する。
    /// </summary>
    /// <param name="cell">追加されたセル。</param>
    protected override void onAddCell(MyItemCell cell)
    {
        base.onAddCell(cell);

        // Subscribing in onAddCell hooks up every cell as it is added.
        cell.actionOnClickDetail += this.onClickDetail;
        cell.actionOnCountChanged += this.onCountChanged;
    }

    protected override bool match(MyItemData data)
    {
        // Unassigned/Invalid in either filter means no restriction, and both filters must pass.
        if (repository != ItemRepository.Unassigned && data.repository != repository)
        {
            return false;
        }

        // カテゴリ。
        if (category != ItemCategory.Invalid && data.item.category != category)
        {
            return false;
        }

        return true;
    }

    public override void sort(Comparison<MyItemData> comparison = null)
    {
        if (comparison == null)
        {
            // The default comparison looks only at the items, so the repository has no effect on
            // the order.
            comparison = (l, r) =>
                {
                    return (l.item.CompareTo(r.item));
                };
        }

        base.sort(comparison);
    }

    /// <summary>
    /// アイテムの所持場所が切り替わった時の処理。
    /// </summary>
    /// <param name="repository">現在選択している所持場所。</param>
    void onChangeRepository(ItemRepository repository)
    {
        // The new repository is stored before refresh, so match sees it.
        this.repository = repository;
        refresh();
    }

    /// <summary>
    /// 詳細がクリックされた時の処理。
    /// </summary>
    void onClickDetail(ItemData data)
    {
        // アクションを実行。
        _actionOnClickDetail(data);
    }

    /// <summary>
    /// カウントが変化した時の処理。
    /// </summary>
    void onCountChanged(MyItemData data)
    {
        // アクションを実行。
        _actionOnCountChanged(data);
    }
}
