/*
 * Lets the player pick unidentified items from the bag and the item box, keeps a running total of
 * the selection, and identifies the selection for money. setup fills the scroll view from play
 * data, and the scroll view's select, unselect and decide events keep the count, cost and price
 * totals in step with each toggled cell. onClickIdentify checks the selection and the money and
 * snapshots the selection with getIdentifiedItems. On confirmation, processIdentification removes
 * the unidentified entries, adds identified copies up to the item cap and sells the overflow.
 * _isSelectable is cleared while these dialogs are up, so cell toggles are undone instead of
 * counted.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 鑑定用のビュー。
/// </summary>
public class IdentificationView : AbstractFacilityView
{
    /// <summary>バッグ内の未鑑定の持ち物数を表示するテキストへの参照。</summary>
    [SerializeField]
    Text _posessionCountInBagText = null;

    /// <summary>ボックス内の未鑑定の持ち物数を表示するテキストへの参照。</summary>
    [SerializeField]
    Text _posessionCountInBoxText = null;

    /// <summary>
    /// The list of unidentified entries. Its dataList is what the totals, select-all and
    /// identification all iterate.
    /// </summary>
    [SerializeField]
    IdentificationScrollView _scrollView = null;

    /// <summary>選択したアイテムの合計数を表示するテキストへの参照。</summary>
    [SerializeField]
    Text _totalCountText = null;

    /// <summary>選択したアイテムの合計金額を表示するテキストへの参照。</summary>
    [SerializeField]
    Text _totalCostText = null;

    /// <summary>選択したアイテムの合計売上金を表示するテキストへの参照。</summary>
    [SerializeField]
    Text _totalPriceText = null;

    /// <summary>全選択のインディケータ。</summary>
    [SerializeField]
    Image _selectedAllIndicator = null;

    // 選択したアイテムの合計数。
    uint _totalCount = 0;

    // 選択したアイテムの合計金額。
    uint _totalCost = 0;

    // 選択したアイテムの合計売上金。
    ulong _totalPrice = 0L;

    // 選択可能かどうか。
    bool _isSelectable = true;

    /// <summary>
    /// 鑑定ボタンを押したときの処理。
    /// </summary>
    public void onClickIdentify()
    {
        // The factory runs inside openDialog. Every branch returns the dialog it opened and hooks
        // actionOnClosed to set _isSelectable back to true, so selection stays locked from the
        // press until that dialog closes.
        openDialog(() =>
            {
                _isSelectable = false;

                // 1つでも選択していないとメッセージを表示。
                if (_totalCount == 0)
                {
                    SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Unavailable);
                    string title = locale.information.getTextOrEmpty("identification_failure_title");
                    string message = locale.information.getTextOrEmpty("identification_failure_unselect");
                    CommonSimpleDialog informationDialog = uiRoot.showInformation(title, message);
                    informationDialog.actionOnClosed += () => _isSelectable = true;
                    return informationDialog;
                }

                // お金が足りないとメッセージを表示。
                PlayData playData = SingletonGameObject<DataManager>.instance.playData;
                // The charge checked here is _totalPrice, the sum of each selected entry's price;
                // _totalCost is only displayed. Example: three entries priced 100 each need at
                // least 300 money.
                if (playData.money < _totalPrice)
                {
                    SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Unavailable);
                    string title = locale.information.getTextOrEmpty("identification_failure_title");
                    string message = locale.information.getTextOrEmpty("identification_failure_lack_of_money");
                    CommonSimpleDialog informationDialog = uiRoot.showInformation(title, message);
                    informationDialog.actionOnClosed += () => _isSelectable = true;
                    return informationDialog;
                }

                SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Town_Identify);
                // The selection is captured before the result dialog opens, so the items listed in
                // the dialog are the ones processed on OK.
                IdentificationResult identificationResult = getIdentifiedItems();
                var dialog = uiRoot.createDialog<IdentificationResultDialog>(ResourcePath.Dialog.IdentificationResultDialog);
                dialog.setup(identificationResult.items);
                dialog.actionOnOk += () =>
                    {
                        // processIdentification must run before cancelSelection, because it
                        // subtracts _totalPrice and cancelSelection sets that total back to zero.
                        // refreshPossession then shows the reduced unidentified counts.
                        var countOverResult = processIdentification(identificationResult);
                        cancelSelection();
                        refreshPossession();
                        if (countOverResult != null)
                        {
                            // 鑑定結果ダイアログを閉じたらオーバーダイアログを開く。
                            dialog.actionOnClosed += () =>
                                {
                                    openDialog(() =>
                                        {
                                            var countOverDialog = uiRoot.createDialog<IdentificationCountOverDialog>(ResourcePath.Dialog.IdentificationCountOverDialog);
                                            // The overflow dialog receives the merged surplus
                                            // items and the money they sold for, which
                                            // processIdentification has already credited.
                                            countOverDialog.setup(countOverResult.leftItems, countOverResult.totalPrice);
                                            return countOverDialog;
                                        });
                                };
                        }

                        return true;
                    };

                dialog.actionOnClosed += () => _isSelectable = true;
                return dialog;
            });
    }

    /// <summary>
    /// 一括選択ボタンを押したときの処理。
    /// </summary>
    public void onClickAll()
    {
        // Ignored while a dialog has locked selection, so select-all cannot change the totals that
        // the open dialog was built from.
        if (!_isSelectable)
        {
            return;
        }

        SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Decide);

        // Toggle rule: if fewer entries are counted than the view holds, every entry in dataList
        // is selected; otherwise every entry is deselected. Example: with 5 entries and 2
        // selected, a press selects all 5, and a second press clears them.
        if (_totalCount != _scrollView.count)
        {
            // The totals are zeroed and rebuilt from the whole list, so entries that were already
            // selected are not counted twice.
            resetCount();

            // 現在のカテゴリ全てを選択。
            foreach (var data in _scrollView.dataList)
            {
                data.selected = true;

                // カウント。
                ++_totalCount;
                uint cost = data.content.cost;
                _totalCost += cost;
                uint price = data.price;
                _totalPrice += price;
            }
        }
        else
        {
            resetCount();

            // 選択したカテゴリ内の持ち物を全て選択解除。
            foreach (var data in _scrollView.dataList)
            {
                data.selected = false;
            }
        }

        _scrollView.updateContents();

        refreshSelectedDetail();
    }

    /// <summary>
    /// セットアップ処理を行う。
    /// </summary>
    public override void setup()
    {
        base.setup();

        _isSelectable = true;

        var playData = SingletonGameObject<DataManager>.instance.playData;

        // 未鑑定アイテムを読み込む。
        foreach (var data in playData.unidentifiedItemsInBag)
        {
            // Each entry records whether it came from the bag or the box. processIdentification
            // uses this to remove the entry from the right container.
            _scrollView.addData(new IdentificationData(data, ItemRepository.Bag), dirty: true);
        }

        foreach (var data in playData.unidentifiedItemsInBox)
        {
            _scrollView.addData(new IdentificationData(data, ItemRepository.ItemBox), dirty: true);
        }

        // Sorted once, after both loops, using the default order that puts bag entries before box
        // entries.
        _scrollView.sort();

        refreshPossession();
    }

    /// <summary>
    /// 開いた後の処理を実行する。
    /// </summary>
    public override void onOpened()
    {
        base.onOpened();

        _scrollView.updateContents();
    }

    /// <summary>
    /// クリアする。
    /// </summary>
    public override void clean()
    {
        base.clean();

        _scrollView.clear();
        // Clearing the list also zeroes the totals and redraws the summary, so a reopened view
        // starts with nothing selected.
        cancelSelection();
    }

    protected override void Awake()
    {
        DebugUtil.assert(_posessionCountInBagText != null, "_posessionCountInBagText is null.");
        DebugUtil.assert(_posessionCountInBoxText != null, "_posessionCountInBoxText is null.");
        DebugUtil.assert(_scrollView != null, "_scrollView is null.");
        DebugUtil.assert(_totalCountText != null, "_totalCountText is null.");
        DebugUtil.assert(_totalCostText != null, "_totalCostText is null.");
        DebugUtil.assert(_totalPriceText != null, "_totalPriceText is null.");
        DebugUtil.assert(_selectedAllIndicator != null, "_selectedAllIndicator is null.");

        // The scroll view reports cell taps through these events. Decide opens the item details,
        // while select and unselect adjust the running totals.
        _scrollView.actionOnDecide += onDecide;
        _scrollView.actionOnSelect += onSelect;
        _scrollView.actionOnUnselect += onUnselect;
    }

    /// <summary>
    /// 選択を取り消す。
    /// </summary>
    void cancelSelection()
    {
        _scrollView.updateContents();

        // カウントを全てリセットして更新。
        resetCount();
        refreshSelectedDetail();
    }

    /// <summary>
    /// カウントをリセットする。
    /// </summary>
    void resetCount()
    {
        _totalCount = 0;
        _totalCost = 0;
        _totalPrice = 0;
    }

    /// <summary>
    /// 持ち物の表示を更新する。
    /// </summary>
    void refreshPossession()
    {
        var playData = SingletonGameObject<DataManager>.instance.playData;

        // These counts are read from the containers in play data rather than from the list, so
        // they reflect the removals made by processIdentification.
        _posessionCountInBagText.text = playData.itemsInBag.unidentifiedCount.ToString();
        _posessionCountInBoxText.text = playData.itemsInBox.unidentifiedCount.ToString();
    }

    /// <summary>
    /// 選択したアイテムの詳細情報を更新する。
    /// </summary>
    void refreshSelectedDetail()
    {
        _totalCountText.text = _totalCount.toCommaSeparatedString();
        _totalCostText.text = _totalCost.ToString();
        _totalPriceText.text = _totalPrice.toCommaSeparatedString();
        // The indicator stays off for an empty list even though 0 equals 0. With 4 entries, it
        // lights only when all 4 are counted.
        _selectedAllIndicator.enabled = _scrollView.count > 0 && _totalCount == _scrollView.count;
    }

    /// <summary>
    /// カテゴリが切り替わった時の処理。
    /// </summary>
    /// <param name="category">現在選択しているカテゴリ。</param>
    void onChangeCategory(ItemCategory category)
    {
        _scrollView.onChangeCategory(category);
    }

    /// <summary>
    /// アイテム詳細ダイアログを開く。
    /// </summary>
    /// <param name="cell">対象のセル。</param>
    void onDecide(IdentificationCell cell)
    {
        if (!_isSelectable)
        {
            return;
        }

        // Opens a detail dialog for the tapped entry's item data. Taps are ignored while selection
        // is locked.
        openDialog(() =>
            {
                SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Decide);
                var dialog = uiRoot.createDialog<ItemDetailDialog>(ResourcePath.Dialog.ItemDetailDialog);
                dialog.setup(cell.data.unidentifiedItem.itemData);
                return dialog;
            });
    }

    /// <summary>
    /// 持ち物が選択された時の処理。
    /// </summary>
    /// <param name="cell">対象のセル。</param>
    void onSelect(IdentificationCell cell)
    {
        if (!_isSelectable)
        {
            // While selection is locked, the cell's selection is reverted and redrawn instead of
            // counted, which keeps the totals equal to what the open dialog was built from.
            cell.select(false, false);
            cell.refresh();
            return;
        }

        var data = cell.data;

        // カウント。
        ++_totalCount;
        uint cost = data.content.cost;
        _totalCost += cost;
        uint price = data.price;
        _totalPrice += price;

        refreshSelectedDetail();
    }

    /// <summary>
    /// 持ち物が選択解除された時の処理。
    /// </summary>
    /// <param name="cell">対象のセル。</param>
    void onUnselect(IdentificationCell cell)
    {
        if (!_isSelectable)
        {
            cell.select(true, false);
            cell.refresh();
            return;
        }

        var data = cell.data;

        // カウントを減らす。
        if (_totalCount > 0)
        {
            --_totalCount;
        }

        // Each total is clamped at zero instead of going below it. Example: with _totalCost at 30,
        // removing an entry that costs 50 leaves 0; removing exactly 30 also takes the else branch
        // and leaves 0.
        uint cost = data.content.cost;
        if (_totalCost > cost)
        {
            _totalCost -= cost;
        }
        else
        {
            _totalCost = 0;
        }

        uint price = data.price;
        if (_totalPrice > price)
        {
            _totalPrice -= price;
        }
        else
        {
            _totalPrice = 0;
        }

        refreshSelectedDetail();
    }

    // 鑑定の結果を取得する。
    IdentificationResult getIdentifiedItems()
    {
        // 未鑑定アイテムのリスト。
        var unidentifiedItems = new LinkedList<IdentificationData>();

        // アイテムのリスト。
        var items = new LinkedList<ItemData>();
        // itemTable maps each master key to its single ItemData in items, so a repeated key raises
        // one count instead of adding another entry.
        var itemTable = new Dictionary<string, ItemData>();

        // それぞれの未鑑定持ち物の数。
        var bagTable = new Dictionary<string, uint>();
        // bagTable and boxTable count the selected entries per key by where they are held.
        // Example: two selected entries of key A in the bag and one in the box give items a single
        // A with count 3, bagTable[A] = 2 and boxTable[A] = 1.
        var boxTable = new Dictionary<string, uint>();

        foreach (var data in _scrollView.dataList)
        {
            // Only selected entries are collected, and items keeps the order in which each key was
            // first seen.
            if (!data.selected)
            {
                continue;
            }

            unidentifiedItems.AddLast(data);

            ItemMasterData master = data.content;

            // アイテム。
            ItemData item = null;
            if (itemTable.TryGetValue(master.key, out item))
            {
                ++item.count;
            }
            else
            {
                item = new ItemData(master, 1, true);
                itemTable[master.key] = item;
                items.AddLast(item);
            }

            // 所持場所による仕分け。
            ItemRepository repository = data.repository;
            // An entry whose repository is neither Bag nor ItemBox is counted in items but goes
            // into neither table.
            switch (repository)
            {
                case ItemRepository.Bag:
                    if (bagTable.ContainsKey(master.key))
                    {
                        ++bagTable[master.key];
                    }
                    else
                    {
                        bagTable[master.key] = 1;
                    }
                    break;

                case ItemRepository.ItemBox:
                    if (boxTable.ContainsKey(master.key))
                    {
                        ++boxTable[master.key];
                    }
                    else
                    {
                        boxTable[master.key] = 1;
                    }
                    break;
            }
        }

        return new IdentificationResult(
            unidentifiedItems: unidentifiedItems,
            items: items,
            itemsInBag: bagTable,
            itemsInBox: boxTable);
    }

    // 鑑定を実際に実行する。
    // 戻り値はオーバーしたアイテム。
    ItemCountOverResult processIdentification(IdentificationResult identificationResult)
    {
        // カウント超過分のアイテム。
        var countOverItems = new Dictionary<string, ItemData>();
        // countOverPrice accumulates the sale value of the overflowing items from both containers
        // and is credited after the identification charge is taken.
        ulong countOverPrice = 0;

        var playData = SingletonGameObject<DataManager>.instance.playData;
        var bag = playData.itemsInBag;
        var box = playData.itemsInBox;

        // 未鑑定のアイテムを削除。
        foreach (var data in identificationResult.unidentifiedItems)
        {
            // リストから削除。
            _scrollView.removeData(data, restack: false);

            // Each selected entry is removed both from the list and from the container it was
            // loaded from, before any identified copies are added.
            switch (data.repository)
            {
                case ItemRepository.Bag:
                    bag.removeUnidentifiedItem(data.unidentifiedItem);
                    break;

                case ItemRepository.ItemBox:
                    box.removeUnidentifiedItem(data.unidentifiedItem);
                    break;
            }
        }

        // バッグの方にアイテムを追加。
        foreach (var pair in identificationResult.itemsInBag)
        {
            string key = pair.Key;
            uint count = pair.Value;
            // Bag keys are added first. A surplus comes back when the bag cannot take the whole
            // count, and it is merged by key with any surplus from the box.
            ItemData surplus = addItemToContainer(bag, key, count);
            if (surplus == null)
            {
                continue;
            }

            // カウント超過に格納。
            ItemData countOver = null;
            // A key that overflows in both containers ends up as one ItemData whose count is the
            // sum of both surpluses.
            if (countOverItems.TryGetValue(key, out countOver))
            {
                countOver.count += surplus.count;
            }
            else
            {
                countOverItems[key] = surplus;
            }

            // Each surplus item sells at salePrice. Example: an overflow of 3 with salePrice 10 adds 30.
            countOverPrice += surplus.master.salePrice * surplus.count;
        }

        // ボックスの方にアイテムを追加。
        foreach (var pair in identificationResult.itemsInBox)
        {
            string key = pair.Key;
            uint count = pair.Value;
            // Applies the same cap and merge as the bag loop to the item box; a box surplus for a
            // key is added onto the bag's.
            ItemData surplus = addItemToContainer(box, key, count);
            if (surplus == null)
            {
                continue;
            }

            // カウント超過に格納。
            ItemData countOver = null;
            if (countOverItems.TryGetValue(key, out countOver))
            {
                countOver.count += surplus.count;
            }
            else
            {
                countOverItems[key] = surplus;
            }

            countOverPrice += surplus.master.salePrice * surplus.count;
        }

        // The identification charge is taken before the overflow sale is credited. Example: a
        // charge of 300 and an overflow worth 30 change money by -270 in all.
        playData.subtractMoney(_totalPrice);
        playData.addMoney(countOverPrice);

        // A null return tells onClickIdentify that nothing overflowed, so no overflow dialog is
        // chained.
        if (countOverItems.Count > 0)
        {
            return new ItemCountOverResult(countOverItems.Values, countOverPrice);
        }

        return null;
    }

    /// <summary>
    /// Adds count identified items of key to container, up to Definitions.maxItemCount, and returns
    /// the part that does not fit, or null when everything fits. Example: with a cap of 99, holding
    /// 97 and adding 5 gives nextCount 102, so 3 become surplus and 2 are added.
    /// </summary>
    ItemData addItemToContainer(ItemContainer container, string key, uint count)
    {
        ItemData surplus = null;

        uint possessionCount = container.getIdentifiedItemCount(key);
        uint nextCount = possessionCount + count;
        if (nextCount > Definitions.maxItemCount)
        {
            var master = ItemFactory.getMasterData(key);
            // If the container already holds more than the cap, the whole count becomes surplus.
            // Holding exactly the cap takes the else branch, where the surplus nextCount minus the
            // cap also equals count and the amount added is 0.
            if (possessionCount > Definitions.maxItemCount)
            {
                // あふれた分は売却対象に。
                surplus = new ItemData(master, count, true);
                count = 0;
            }
            else
            {
                surplus = new ItemData(master, nextCount - Definitions.maxItemCount, true);
                count = Definitions.maxItemCount - possessionCount;
            }
        }

        // Skipped when everything overflowed, so addIdentifiedItem is never called with zero.
        if (count > 0)
        {
            container.addIdentifiedItem(key, count);
        }

        return surplus;
    }

    /// <summary>
    /// 鑑定の結果。
    /// </summary>
    class IdentificationResult
    {
        /// <summary>
        /// unidentifiedItems are the selected list entries to remove, items is the merged per-key
        /// result shown in the dialog, and the two tables hold the per-key counts to add to the bag
        /// and the box.
        /// </summary>
        public IEnumerable<IdentificationData> unidentifiedItems;
        public IEnumerable<ItemData> items;
        public Dictionary<string, uint> itemsInBag;
        public Dictionary<string, uint> itemsInBox;

        public IdentificationResult(
            IEnumerable<IdentificationData> unidentifiedItems,
            IEnumerable<ItemData> items,
            Dictionary<string, uint> itemsInBag,
            Dictionary<string, uint> itemsInBox)
        {
            this.unidentifiedItems = unidentifiedItems;
            this.items = items;
            this.itemsInBag = itemsInBag;
            this.itemsInBox = itemsInBox;
        }
    }

    /// <summary>
    /// カウント超過の結果。
    /// </summary>
    class ItemCountOverResult
    {
        /// <summary>
        /// leftItems are the merged surplus items, and totalPrice is the money credited for them.
        /// </summary>
        public IEnumerable<ItemData> leftItems;
        public ulong totalPrice;

        public ItemCountOverResult(
            IEnumerable<ItemData> leftItems,
            ulong totalPrice)
        {
            this.leftItems = leftItems;
            this.totalPrice = totalPrice;
        }
    }
}
