/*
 * Lists every product flagged as sold in a purchase scroll view and lets the player pick a count
 * per product. Running totals of count, cost and price are kept in _selectedItems and three
 * counters. The scroll view reports changes through handlers wired in Awake: onCountUp can veto an
 * increase, and onCountChanged takes a product's old contribution out of the totals and adds its
 * new one. onClickBuy hands a lazy enumeration of the selection, with the total price, to a
 * purchase dialog. After a purchase the selection is cleared and the possession panel is reread
 * from play data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class PurchaseView : AbstractFacilityView {
    [SerializeField] private Text _posessionCountInBagText = null;
    [SerializeField] private Text _posessionCapacityInBagText = null;
    [SerializeField] private Text _posessionCountInBoxText = null;
    [SerializeField] private Text _posessionCapacityInBoxText = null;
    [SerializeField] private Text _costText = null;
    [SerializeField] private Text _maxCostText = null;
    [SerializeField] private CategoryTabGroup _categoryTabGroup = null;
    [SerializeField] private PurchaseScrollView _scrollView = null;
    [SerializeField] private Text _totalCountText = null;
    [SerializeField] private Text _totalCostText = null;
    [SerializeField] private Text _totalPriceText = null;

    /// <summary>
    /// Totals over all entries in _selectedItems; onCountChanged keeps them equal to the sum of
    /// counts, item cost times count, and product price times count.
    /// </summary>
    private uint _totalCount = 0U;
    private uint _totalCost = 0U;
    private ulong _totalPrice = 0UL;
    /// <summary>
    /// True while a Special-category product has a nonzero selected count; onCountUp then refuses
    /// every count-up of any Special product.
    /// </summary>
    private bool _isSelectingBag = false;

    /// <summary>
    /// Cleared when the buy flow builds its dialog and set again when that dialog closes; while
    /// false, detail requests are ignored and count changes are rolled back.
    /// </summary>
    private bool _isSelectable = true;

    /// <summary>
    /// Selected products mapped to the count last accepted by onCountChanged; only nonzero counts
    /// are stored, so an empty dictionary means nothing is selected.
    /// </summary>
    private Dictionary<PurchaseCell.Data, uint> _selectedItems =
        new Dictionary<PurchaseCell.Data, uint>();

    //=========================================================
    /// <summary>
    /// Itemの列挙クラス.
    /// </summary>
    private class ItemEnumerator : IEnumerable<ItemData> {
        private Dictionary<PurchaseCell.Data, uint> _items;

        //----------------------------------------------------------

        public ItemEnumerator(Dictionary<PurchaseCell.Data, uint> items) {
            _items = items;
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return this.GetEnumerator();
        }

        //----------------------------------------------------------

        public IEnumerator<ItemData> GetEnumerator() {
            // Enumeration is deferred, so each pass reads _selectedItems as it is at that moment,
            // yielding one ItemData per selected product with its chosen count and true as the
            // third argument.
            foreach(var pair in _items) {
                var product = pair.Key.product;
                var count = pair.Value;

                yield return new ItemData(product.item, count, true);
            }
        }
    }

    //=========================================================

    // 購入ボタンを押す.
    public void onClickBuy() {
        // The lambda passed to openDialog builds and returns the dialog to show; _isSelectable is
        // cleared first so the list stays frozen while either dialog is up.
        this.openDialog(() => {
            _isSelectable = false;

            // With nothing selected, an information dialog is shown instead, and closing it is
            // what makes the list selectable again.
            if(_totalCount == 0U) {
                SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Unavailable);

                var titleString = locale.information.getTextOrEmpty("purchase_failure_title");
                var messageString = locale.information.getTextOrEmpty("purchase_failure_unselect");
                var dialog = this.uiRoot.showInformation(titleString, messageString);
                dialog.actionOnClosed += () => {
                    _isSelectable = true;
                };

                return dialog;
            }

            SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Decide);

            var purchaseDialog = uiRoot.createDialog<PurchaseDialog>(ResourcePath.Dialog.PurchaseDialog);
            purchaseDialog.setup(new ItemEnumerator(_selectedItems), _totalPrice);
            // Clearing the selection after a purchase zeroes both the cells and the totals;
            // refreshPossession then shows bag and box counts from play data.
            purchaseDialog.actionOnPurchase += () => {
                this.cancelSelection();
                this.refreshPossession();
            };
            // Restores selection on any close of the purchase dialog, whether or not a purchase
            // happened.
            purchaseDialog.actionOnClosed += () => {
                _isSelectable = true;
            };

            return purchaseDialog;
        });
    }

    //----------------------------------------------------------

    public override void setup() {
        base.setup();
        _isSelectable = true;

        // 商品データを商品欄に詰める.
        foreach(var productData in SingletonGameObject<DataManager>.instance.products) {
            // Unsold products are skipped; each listed product starts with a selected count of
            // zero.
            if(productData.sold) {
                _scrollView.addData(new PurchaseCell.Data(productData, 0U), true);
            }
        }

        // 内容を更新.
        _scrollView.updateContents();

        // 所持量.
        this.refreshPossession();
    }

    public override void onOpened() {
        base.onOpened();
        _scrollView.updateContents();
    }

    public override void clean() {
        base.clean();
        // Returning the tab to Attack, emptying the list and clearing the selection leaves the
        // view as it was before setup fills it.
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

        // Connects the tab group and scroll view to this view's handlers, including the count-up
        // veto that only the purchase side has.
        _categoryTabGroup.actionOnChanged += this.onChangeCategory;

        _scrollView.actionOnClickDetail += this.onClickDetail;
        _scrollView.funcOnCountUp += this.onCountUp;
        _scrollView.actionOnCountChanged += this.onCountChanged;

        // The purchase view offers a Special category tab; the sale view offers Unidentified in
        // its place.
        ItemCategory[] enableCategory = {
            ItemCategory.Attack,
            ItemCategory.Support,
            ItemCategory.Interference,
            ItemCategory.Accessory,
            ItemCategory.Special
        };

        _categoryTabGroup.setup(enableCategory);
    }

    //----------------------------------------------------------

    private void cancelSelection() {
        // すべてアイテムの個数をクリア.
        foreach(var key in _selectedItems.Keys) {
            // Counts on the shared cell data are zeroed before Clear, because after Clear the
            // selected entries can no longer be reached; updateContents then redraws the cells at
            // zero.
            key.selectedCount = 0U;
        }
        _selectedItems.Clear();
        _scrollView.updateContents();

        _totalCount = 0U;
        _totalCost = 0U;
        _totalPrice = 0UL;
        // No Special product remains selected, so count-ups of Special products are allowed again.
        _isSelectingBag = false;

        this.refreshSelectedDetail();
    }

    //----------------------------------------------------------

    /// <summary>
    /// 所持量を更新.
    /// </summary>
    private void refreshPossession() {
        var play = SingletonGameObject<DataManager>.instance.playData;

        // Bag and box count and capacity are read fresh from play data on each call; the cost line
        // shows the bag's total item cost against the maximum cost.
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
        // The price is formatted with thousands separators, while count and cost use plain
        // ToString.
        _totalPriceText.text = _totalPrice.toCommaSeparatedString();
    }

    //----------------------------------------------------------

    /// <summary>
    /// カテゴリを変更したときの処理.
    /// </summary>
    /// <param name="category">Category.</param>
    private void onChangeCategory(ItemCategory category) {
        _scrollView.onChangeCategory(category);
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
    /// 個数を増やす前に呼ばれる処理.
    /// </summary>
    /// <returns>The count up.</returns>
    /// <param name="data">Data.</param>
    private bool onCountUp(PurchaseCell.Data data) {
        var item = data.product.item;

        // Example: with one Special product at count 1, _isSelectingBag is true, so trying to
        // raise that product or any other Special product shows the add_bag_failure message and
        // returns false to the scroll view.
        if(item.category == ItemCategory.Special && _isSelectingBag) {
            this.openDialog(() => {
                var titleString = locale.information.getTextOrEmpty("add_bag_failure_title");
                var messageString = locale.information.getTextOrEmpty("add_bag_failure_message");
                var dialog = this.uiRoot.showInformation(titleString, messageString);

                return dialog;
            });

            return false;
        }

        return true;
    }

    /// <summary>
    /// 個数を変更したときの処理.
    /// </summary>
    /// <param name="data">Data.</param>
    private void onCountChanged(PurchaseCell.Data data) {
        // While a dialog from onClickBuy is open, the cell's count is set back to the last
        // accepted value instead of updating the totals.
        if(!_isSelectable) {
            this.cancelCountChanged(data);
            return;
        }

        var current = data.selectedCount;

        // 現在の登録を解除.
        var registered = 0U;

        // The product's previously accepted count is taken out of all three totals first; each
        // subtraction falls back to zero instead of going below zero when the total is not larger.
        if(_selectedItems.TryGetValue(data, out registered)) {
            if(_totalCount > registered) {
                _totalCount -= registered;
            } else {
                _totalCount = 0U;
            }

            var removedPrice = data.product.price * registered;

            if(_totalPrice > removedPrice) {
                _totalPrice -= removedPrice;
            } else {
                _totalPrice = 0UL;
            }

            var removedCost = data.product.item.cost * registered;

            if(_totalCost > removedCost) {
                _totalCost -= removedCost;
            } else {
                _totalCost = 0U;
            }
        }

        // 新たに個数分を加える.
        if(current > 0U) {
            // Example: a product priced 100 with cost 3 goes from 2 to 4, with totals count 5,
            // price 700, cost 10. Removal gives 3, 500 and 4, then adding 4 units gives 7, 900 and
            // 16.
            _totalCount += current;

            var addPrice = data.product.price * current;
            _totalPrice += addPrice;

            var addCost = data.product.item.cost * current;
            _totalCost += addCost;

            // Storing only nonzero counts keeps _selectedItems and the totals in step; a count of
            // zero drops the entry.
            _selectedItems[data] = current;
        } else {
            // 登録を削除.
            _selectedItems.Remove(data);
        }

        // Only a change to a Special product updates the flag, and setting any Special product to
        // zero clears it.
        if(data.product.item.category == ItemCategory.Special) {
            _isSelectingBag = (current != 0U);
        }

        this.refreshSelectedDetail();
    }

    /// <summary>
    /// 個数変更を取り消す.
    /// </summary>
    /// <param name="data">Data.</param>
    private void cancelCountChanged(PurchaseCell.Data data) {
        // Restores the cell to its last accepted count, or to zero if it was never accepted, so
        // the display matches the unchanged totals.
        var current = 0U;

        if(_selectedItems.TryGetValue(data, out current)) {
            data.selectedCount = current;
        } else {
            data.selectedCount = 0U;
        }
    }
}
