/*
 * Draws one row of the player's item list with a selectable count. The count lives in the row's
 * data as selectedCount. countUp and countDown change it within bounds, invoke the count-changed
 * action and redraw, and the click and hold handlers play a sound that depends on whether the step
 * happened. The limit is the smaller of Definitions.maxItemCount and the number held in the row's
 * repository, and Special items stop at 1. Detail clicks from the inner item cell are passed on as
 * the item's data.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 所持アイテム用セル。
/// </summary>
public class MyItemCell : AbstractDataCell<MyItemData>
{
    /// <summary>
    /// The inner cell that draws the item; its detail click is forwarded through onClickDetail.
    /// </summary>
    [SerializeField]
    CommonItemCell _itemCell;

    /// <summary>バッグ内の所持数を表示するコンテナへの参照。</summary>
    [SerializeField]
    Transform _countInBagRoot = null;

    /// <summary>バッグ内の所持数を表示するテキストへの参照。</summary>
    [SerializeField]
    Text _countInBagText = null;

    /// <summary>ボックス内の所持数を表示するコンテナへの参照。</summary>
    [SerializeField]
    Transform _countInBoxRoot = null;

    /// <summary>ボックス内の所持数を表示するテキストへの参照。</summary>
    [SerializeField]
    Text _countInBoxText = null;

    /// <summary>カウントを表示するテキストへの参照。</summary>
    [SerializeField]
    Text _countText = null;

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
        // The backing fields start as empty lambdas, so invoking them needs no null check even
        // with no subscribers.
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
    /// カウント数。
    /// </summary>
    public uint count
    {
        get
        {
            return data.selectedCount;
        }

        set
        {
            // Writing stores the value into data.selectedCount and redraws the number; unlike
            // countUp and countDown, no bounds are checked here.
            data.selectedCount = value;
            refreshCount();
        }
    }

    /// <summary>
    /// カウントアップする。
    /// </summary>
    public void onClickCountUp()
    {
        if (countUp())
        {
            SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Select);
        }
        else
        {
            SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Unavailable);
        }
    }

    /// <summary>
    /// カウントダウンする。
    /// </summary>
    public void onClickCountDown()
    {
        if (countDown())
        {
            SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Select);
        }
        else
        {
            SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Unavailable);
        }
    }



    /// <summary>
    /// カウントアップを長押しした時の処理。
    /// </summary>
    public void onHoldCountUp()
    {
        // Each hold callback advances the count by one step, the same as a click.
        onClickCountUp();
    }

    /// <summary>
    /// カウントダウンを長押しした時の処理。
    /// </summary>
    public void onHoldCountDown()
    {
        onClickCountDown();
    }

    /// <summary>
    /// カウントアップする。
    /// </summary>
    /// <returns>カウントアップできるならtrue。</returns>
    public bool countUp()
    {
        // Example: with 3 held in the bag and the row's repository set to Bag, the count can reach
        // 3 at most, and a Special item cannot pass 1 however many are held. A row in neither
        // repository reads 0 held, so it can never count up.
        if (count >= Definitions.maxItemCount || count >= getPossessionCount(data.repository))
        {
            return false;
        }

        if (data.item.category == ItemCategory.Special)
        {
            if (count > 0)
            {
                return false;
            }
        }

        ++count;

        // アクションを実行。
        _actionOnCountChanged(data);

        refreshCount();
        return true;
    }

    /// <summary>
    /// カウントダウンする。
    /// </summary>
    /// <returns>カウントダウンできるならtrue。</returns>
    public bool countDown()
    {
        // Stops at zero because the count is unsigned.
        if (count == 0)
        {
            return false;
        }

        --count;

        // アクションを実行。
        _actionOnCountChanged(data);

        refreshCount();
        return true;
    }

    /// <summary>
    /// セットアップ処理を行う。
    /// </summary>
    /// <param name="data">データ。</param>
    public override void setup(MyItemData data)
    {
        base.setup(data);

        // Identified items are drawn from their master data; otherwise the item is cast to
        // UnidentifiedItemLocalData and drawn with the repository Unassigned.
        if (data.item.isIdentified)
        {
            _itemCell.setup(new CommonItemCellData(data.item.master));
        }
        else
        {
            _itemCell.setup(new CommonItemCellData(data.item as UnidentifiedItemLocalData, ItemRepository.Unassigned));
        }
    }

    /// <summary>
    /// 表示を更新する。
    /// </summary>
    public override void refresh()
    {
        base.refresh();

        switch (data.repository)
        {
            case ItemRepository.Bag:
                break;

            case ItemRepository.ItemBox:
                break;
        }

        // Both held counts are shown whichever repository the row belongs to.
        _countInBagText.text = getPossessionCount(ItemRepository.Bag).ToString();
        _countInBoxText.text = getPossessionCount(ItemRepository.ItemBox).ToString();

        refreshCount();
    }

    protected override void Awake()
    {
        base.Awake();

        DebugUtil.assert(_itemCell != null, "_itemCell is null.");
        DebugUtil.assert(_countInBagRoot != null, "_countInBagRoot is null.");
        DebugUtil.assert(_countInBagText != null, "_countInBagText is null.");
        DebugUtil.assert(_countInBoxRoot != null, "_countInBoxRoot is null.");
        DebugUtil.assert(_countInBoxText != null, "_countInBoxText is null.");
        DebugUtil.assert(_countText != null, "_countText is null.");

        _itemCell.actionOnClickDetail += this.onClickDetail;
    }

    /// <summary>
    /// Identified items are counted by key in the bag or box of play data. An unidentified item
    /// counts as 1 only in the repository the row belongs to and 0 elsewhere. Example: an
    /// unidentified row in the box reads 0 for Bag and 1 for ItemBox. Any other repository reads 0.
    /// </summary>
    uint getPossessionCount(ItemRepository repository)
    {
        var playData = SingletonGameObject<DataManager>.instance.playData;
        switch (repository)
        {
            case ItemRepository.Bag:
                if (data.item.isIdentified)
                {
                    return playData.itemsInBag.getIdentifiedItemCount(data.item.key);
                }
                else
                {
                    return data.repository == ItemRepository.Bag ? 1U : 0U;
                }

            case ItemRepository.ItemBox:
                if (data.item.isIdentified)
                {
                    return playData.itemsInBox.getIdentifiedItemCount(data.item.key);
                }
                else
                {
                    return data.repository == ItemRepository.ItemBox ? 1U : 0U;
                }

            default:
                return 0;
        }
    }

    /// <summary>
    /// カウント数表示を更新する。
    /// </summary>
    void refreshCount()
    {
        _countText.text = count.ToString();
    }

    /// <summary>
    /// Passes on the inner cell's item data rather than this row's MyItemData.
    /// </summary>
    void onClickDetail(CommonItemCell cell)
    {
        // アクションを実行。
        _actionOnClickDetail(cell.data.itemData);
    }
}
