/*
 * Lets the player sell owned items from either the bag or the item box. setup loads all bag and
 * box items into one scroll view, and changeRepository picks which one is shown, tints the switch
 * buttons, swaps the background and clears the selection. Count changes accumulate count, cost and
 * sale-price totals keyed by MyItemData. When the sale dialog confirms, processSale removes the
 * items from the shown repository's container and adds the total price to play money; then the
 * selection and possession panel are reset.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class SaleView : AbstractFacilityView {
    [SerializeField] private Text _posessionCountInBagText = null;
    [SerializeField] private Text _posessionCapacityInBagText = null;
    [SerializeField] private Text _posessionCountInBoxText = null;
    [SerializeField] private Text _posessionCapacityInBoxText = null;
    [SerializeField] private Text _costText = null;
    [SerializeField] private Text _maxCostText = null;
    [SerializeField] private CategoryTabGroup _categoryTabGroup = null;
    [SerializeField] private SaleScrollView _scrollView = null;
    [SerializeField] private Text _totalCountText = null;
    [SerializeField] private Text _totalCostText = null;
    [SerializeField] private Text _totalPriceText = null;

    [SerializeField] private Image _background = null;
    [SerializeField] private Sprite _backgroundInBag = null;
    [SerializeField] private Sprite _backgroundInBox = null;

    [SerializeField] private Image _bagButtonImage = null;
    [SerializeField] private Image _boxButtonImage = null;

    [SerializeField] private Color _unselectedButtonColor = default(Color);

    /// <summary>
    /// Totals over _selectedItems, updated step by step in onCountChanged from sale price and item
    /// cost.
    /// </summary>
    private uint _totalCount = 0U;
    private uint _totalCost = 0U;
    private ulong _totalPrice = 0UL;

    /// <summary>
    /// Cleared while a dialog from onClickSell is open; changeRepository, onClickDetail and
    /// onCountChanged all check it.
    /// </summary>
    private bool _isSelectable = true;

    /// <summary>
    /// Selected owned items mapped to their last accepted count; every entry comes from the shown
    /// repository, because changeRepository clears the selection.
    /// </summary>
    private Dictionary<MyItemData, uint> _selectedItems =
        new Dictionary<MyItemData, uint>();

    //=========================================================
    /// <summary>
    /// Itemの列挙クラス.
    /// </summary>
    private class ItemEnumerator : IEnumerable<ItemData> {
        private Dictionary<MyItemData, uint> _items;

        //----------------------------------------------------------

        public ItemEnumerator(Dictionary<MyItemData, uint> items) {
            _items = items;
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return this.GetEnumerator();
        }

        //----------------------------------------------------------

        public IEnumerator<ItemData> GetEnumerator() {
            // Deferred like any iterator: it reads _selectedItems when enumerated and yields each
            // item's master data, its count and whether it is identified.
            foreach(var pair in _items) {
                var myItem = pair.Key;
                var count = pair.Value;

                yield return new ItemData(myItem.item.master, count, myItem.item.isIdentified);
            }
        }
    }

    //=========================================================

    /// <summary>
    /// 現在参照しているリポジトリ.
    /// </summary>
    /// <value>The current repository.</value>
    protected ItemRepository currentRepository {
        // The repository the scroll view is filtered to; processSale uses it to pick the container
        // to remove from.
        get { return _scrollView.repository; }
    }

    //=========================================================

    // 売却ボタンを押す.
    public void onClickSell() {
        this.openDialog(() => {
            // Clearing _isSelectable here freezes counts and repository switching until the
            // returned dialog is closed.
            _isSelectable = false;

            if(_totalCount == 0U) {
                SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Unavailable);

                var titleString = locale.information.getTextOrEmpty("sale_failure_title");
                var messageString = locale.information.getTextOrEmpty("sale_failure_unselect");
                var dialog = this.uiRoot.showInformation(titleString, messageString);
                dialog.actionOnClosed += () => {
                    _isSelectable = true;
                };

                return dialog;
            }

            SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Decide);

            var saleDialog = uiRoot.createDialog<SaleDialog>(ResourcePath.Dialog.SaleDialog);
            saleDialog.setup(new ItemEnumerator(_selectedItems), _totalPrice);
            // Order matters: processSale reads _selectedItems and _totalPrice, which
            // cancelSelection then resets; refreshPossession runs last to show the reduced bag and
            // box counts.
            saleDialog.actionOnSale += () => {
                this.processSale();
                this.cancelSelection();
                this.refreshPossession();
            };
            saleDialog.actionOnClosed += () => {
                _isSelectable = true;
            };

            return saleDialog;
        });
    }

    // バッグ切り替えボタン.
    public void onClickSwitchBag() {
        // changeRepository returns false when the view is locked or Bag is already shown, and the
        // unavailable sound plays instead.
        if(this.changeRepository(ItemRepository.Bag)) {
            SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Decide);
        } else {
            SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Unavailable);
        }
    }

    // ボックス切り替えボタン.
    public void onClickSwitchBox() {
        if(this.changeRepository(ItemRepository.ItemBox)) {
            SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Decide);
        } else {
            SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Unavailable);
        }
    }

    //----------------------------------------------------------

    public override void setup() {
        base.setup();
        // _isSelectable is set before changeRepository, which would otherwise refuse to switch; if
        // the scroll view already shows Bag, the call changes nothing.
        _isSelectable = true;

        // バッグに切り替え.
        this.changeRepository(ItemRepository.Bag);

        // 所持品を所持量欄に詰める.
        var play = SingletonGameObject<DataManager>.instance.playData;
        // Bag and box items go into the same scroll view, tagged with their repository, and match
        // shows only those for the current repository.
        foreach(var item in play.itemsInBag) {
            _scrollView.addData(new MyItemData(item, ItemRepository.Bag), true);
        }
        foreach(var item in play.itemsInBox) {
            _scrollView.addData(new MyItemData(item, ItemRepository.ItemBox), true);
        }

        _scrollView.sort();

        // 所持量.
        this.refreshPossession();
    }

    public override void onOpened() {
        base.onOpened();
        _scrollView.updateContents();
    }

    public override void clean() {
        base.clean();
        // Unlocking first lets changeRepository(Bag) succeed, so the view starts on the bag next
        // time.
        _isSelectable = true;

        this.changeRepository(ItemRepository.Bag);
        _categoryTabGroup.setCategory(ItemCategory.Attack);
        _scrollView.clear();
        this.cancelSelection();
    }

    //----------------------------------------------------------

    protected override void Awake() {
        DebugUtil.assert(_posessionCountInBagText != null, "_posessionCountInBagText is null.");
        DebugUtil.assert(_posessionCapacityInBagText != null, "_posessionCapacityInBagText is null.");
        DebugUtil.assert(_posessionCountInBoxText != null, "_posessionCountInBoxText is null.");
        DebugUtil.assert(_posessionCapacityInBoxText != null, "_posessionCapacityInBoxText is null.");
        DebugUtil.assert(_costText != null, "_costText is null.");
        DebugUtil.assert(_maxCostText != null, "_maxCostText is null.");
        DebugUtil.assert(_scrollView != null, "_scrollView is null.");
        DebugUtil.assert(_totalCountText != null, "_totalCountText is null.");
        DebugUtil.assert(_totalCostText != null, "_totalCostText is null.");
        DebugUtil.assert(_totalPriceText != null, "_totalPriceText is null.");
        DebugUtil.assert(_background != null, "_background is null.");
        DebugUtil.assert(_backgroundInBag != null, "_backgroundInBag is null.");
        DebugUtil.assert(_backgroundInBox != null, "_backgroundInBox is null.");
        DebugUtil.assert(_bagButtonImage != null, "_bagButtonImage is null.");
        DebugUtil.assert(_boxButtonImage != null, "_boxButtonImage is null.");

        _categoryTabGroup.actionOnChanged += this.onChangeCategory;

        _scrollView.actionOnClickDetail += this.onClickDetail;
        // Unlike the purchase view, no count-up check is subscribed here.
        _scrollView.actionOnCountChanged += this.onCountChanged;
    }

    protected override void Start() {
        base.Start();

        // Unidentified replaces Special here; processSale also skips Special items.
        ItemCategory[] enableCategory = {
            ItemCategory.Attack,
            ItemCategory.Support,
            ItemCategory.Interference,
            ItemCategory.Accessory,
            ItemCategory.Unidentified
        };

        _categoryTabGroup.setup(enableCategory);
    }

    //----------------------------------------------------------

    private void cancelSelection() {
        // すべてアイテムの個数をクリア.
        foreach(var key in _selectedItems.Keys) {
            // Counts are zeroed before Clear, while the selected entries can still be reached, and
            // updateContents then redraws the cells.
            key.selectedCount = 0U;
        }
        _selectedItems.Clear();
        _scrollView.updateContents();

        _totalCount = 0U;
        _totalCost = 0U;
        _totalPrice = 0UL;

        this.refreshSelectedDetail();
    }

    //----------------------------------------------------------

    /// <summary>
    /// 所持量を更新.
    /// </summary>
    private void refreshPossession() {
        var play = SingletonGameObject<DataManager>.instance.playData;

        _posessionCountInBagText.text = play.itemsInBag.totalCount.ToString();
        _posessionCapacityInBagText.text = play.bagCapacity.ToString();

        _posessionCountInBoxText.text = play.itemsInBox.totalCount.ToString();
        _posessionCapacityInBoxText.text = play.boxCapacity.ToString();

        _costText.text = play.itemsInBag.totalCost.ToString();
        _maxCostText.text = play.maxCost.ToString();
    }

    /// <summary>
    /// 選択情報表示をリフレッシュ.
    /// </summary>
    private void refreshSelectedDetail() {
        _totalCountText.text = _totalCount.ToString();
        _totalCostText.text = _totalCost.ToString();
        _totalPriceText.text = _totalPrice.toCommaSeparatedString();
    }

    //----------------------------------------------------------

    /// <summary>
    /// 参照リポジトリを変更.
    /// </summary>
    /// <returns>The repository.</returns>
    /// <param name="repository">Repository.</param>
    private bool changeRepository(ItemRepository repository) {
        // Returns true only when the repository actually changed, and the switch buttons use that
        // to choose the decide or unavailable sound.
        if(!_isSelectable) {
            return false;
        }
        if(_scrollView.repository == repository) {
            return false; // 変更しない.
        }

        _scrollView.repository = repository;
        // After changing the filter, the list is refreshed and re-sorted.
        _scrollView.refresh();
        _scrollView.sort();

        // The shown repository's button is white, and the other one takes _unselectedButtonColor.
        _bagButtonImage.color = (repository == ItemRepository.Bag) ? Color.white : _unselectedButtonColor;
        _boxButtonImage.color = (repository == ItemRepository.ItemBox) ? Color.white : _unselectedButtonColor;

        switch(repository) {
            case ItemRepository.Bag:
                _background.sprite = _backgroundInBag;
                break;
            case ItemRepository.ItemBox:
                _background.sprite = _backgroundInBox;
                break;
            default:
                DebugUtil.assert(false, "Unexpected Type: " + repository);
                break;
        }

        // The selection is cleared on every switch, so the totals and processSale never mix items
        // from both repositories.
        this.cancelSelection();

        return true;
    }

    //----------------------------------------------------------

    /// <summary>
    /// カテゴリを変更したときの処理.
    /// </summary>
    /// <param name="category">Category.</param>
    private void onChangeCategory(ItemCategory category) {
        _scrollView.onChangeCategory(category);
        // A sort follows the category change to keep the shown items ordered.
        _scrollView.sort();
    }

    /// <summary>
    /// 詳細ボタンが押されたときの処理.
    /// </summary>
    /// <param name="data">Data.</param>
    private void onClickDetail(ItemData data) {
        if(!_isSelectable) {
            return;
        }

        this.openDialog(() => {
            SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Decide);

            var detailDialog = uiRoot.createDialog<ItemDetailDialog>(ResourcePath.Dialog.ItemDetailDialog);
            detailDialog.setup(data);

            return detailDialog;
        });
    }

    /// <summary>
    /// 個数を変更したときの処理.
    /// </summary>
    /// <param name="data">Data.</param>
    private void onCountChanged(MyItemData data) {
        if(!_isSelectable) {
            this.cancelCountChanged(data);
            return;
        }

        var current = data.selectedCount;

        // 現在の登録を解除.
        var registered = 0U;
        // Removes the previous count's contribution with a floor at zero, then adds the new count.
        // Example: sale price 50, cost 2, count changed from 3 to 1, with totals 3, 150, 6, gives
        // 0, 0, 0 after removal and 1, 50, 2 after adding.
        if(_selectedItems.TryGetValue(data, out registered)) {
            if(_totalCount > registered) {
                _totalCount -= registered;
            } else {
                _totalCount = 0U;
            }

            var removedPrice = data.item.salePrice * registered;
            if(_totalPrice > removedPrice) {
                _totalPrice -= removedPrice;
            } else {
                _totalPrice = 0UL;
            }

            var removedCost = data.item.cost * registered;
            if(_totalCost > removedCost) {
                _totalCost -= removedCost;
            } else {
                _totalCost = 0U;
            }
        }

        // 新たに個数分を加える.
        if(current > 0U) {
            _totalCount += current;

            var addPrice = data.item.salePrice * current;
            _totalPrice += addPrice;

            var addCost = data.item.cost * current;
            _totalCost += addCost;

            _selectedItems[data] = current;
        } else {
            // 登録を削除.
            _selectedItems.Remove(data);
        }

        this.refreshSelectedDetail();
    }

    /// <summary>
    /// 個数変更を取り消す.
    /// </summary>
    /// <param name="data">Data.</param>
    private void cancelCountChanged(MyItemData data) {
        // Reverts the cell to its accepted count, or zero if it had none, leaving the totals
        // untouched.
        var current = 0U;

        if(_selectedItems.TryGetValue(data, out current)) {
            data.selectedCount = current;
        } else {
            data.selectedCount = 0U;
        }
    }

    /// <summary>
    /// 売却処理.
    /// </summary>
    private void processSale() {
        var play = SingletonGameObject<DataManager>.instance.playData;

        foreach(var pair in _selectedItems) {
            var myItem = pair.Key;

            var item = myItem.item;
            var count = pair.Value;

            // 特別なアイテムは売却できない.
            if(item.category == ItemCategory.Special) {
                // Special items stay in both the container and the list.
                continue;
            }

            // アイテムを削除.
            ItemContainer container = null;
            // The container follows the repository currently shown.
            if(this.currentRepository == ItemRepository.Bag) {
                container = play.itemsInBag;
            } else {
                container = play.itemsInBox;
            }

            var removedRunOut = false;

            var identifiedItem = item as ItemLocalData;
            var unidentifiedItem = item as UnidentifiedItemLocalData;
            // Identified items are removed by key and count, then checked with isRunOut.
            // Unidentified items are removed by passing the item itself with no count, and the
            // container's return value says whether it ran out. Items of neither type are skipped.
            if(identifiedItem != null) {
                container.removeIdentifiedItem(identifiedItem.key, count);
                if(AbstractItemLocalData.isRunOut(identifiedItem)) {
                    removedRunOut = true;
                }
            } else if(unidentifiedItem != null) {
                removedRunOut = container.removeUnidentifiedItem(unidentifiedItem);
            } else {
                continue;
            }

            // 完全に削除されたかどうか.
            if(removedRunOut) {
                // Only entries that ran out leave the scroll view; partly sold stacks stay listed.
                _scrollView.removeData(myItem, false);
            }
        }

        // The whole _totalPrice is credited once, after the loop.
        play.addMoney(_totalPrice);
    }
}
