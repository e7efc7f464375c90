/*
 * Lists the player's items from both the bag and the item box, lets the player choose a count per
 * item, and moves the chosen items to the other container after a confirmation dialog. The scroll
 * view holds rows from both containers, and its repository setting decides which side is shown.
 * The targetRepository property is the opposite side. Chosen counts live in _selectedItems, with
 * running totals kept by onCountChanged; cancelSelection clears them after each container switch
 * and each finished move. _isSelectable locks switching, detail views and count edits while a move
 * dialog is open; Awake wires the callbacks, setup fills the list and clean empties it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Menu>アイテム
/// </summary>
public class MyItemView : AbstractFacilityView {
	[SerializeField]
	Text _posessionCountInBagText = null;

	[SerializeField]
	Text _posessionCapacityInBagText = null;

	[SerializeField]
	Text _posessionCountInBoxText = null;

	[SerializeField]
	Text _posessionCapacityInBoxText = null;

	[SerializeField]
	Text _costText = null;

	[SerializeField]
	Text _maxCostText = null;

	[SerializeField]
	CategoryTabGroup _categoryTabGroup = null;

	[SerializeField]
	MyItemScrollView _scrollView = null;

	[SerializeField]
	Text _totalCountText = null;

	[SerializeField]
	Text _totalCostText = null;

	[SerializeField]
	Image _background = null;

	[SerializeField]
	Sprite _backgroundInBag = null;

	[SerializeField]
	Sprite _backgroundInBox = null;

	[SerializeField]
	Image _bagButtonImage = null;

	[SerializeField]
	Image _boxButtonImage = null;

	[SerializeField]
	Color _unselectedButtonColor = default;

	[SerializeField]
	Image _moveButtonTextImage = null;

	[SerializeField]
	Sprite _moveToBagTextSprite = null;

	[SerializeField]
	Sprite _moveToBoxTextSprite = null;

	/// <summary>
	/// onCountChanged keeps this equal to the sum of the values in _selectedItems, and
	/// cancelSelection sets it back to zero.
	/// </summary>
	uint _totalCount = 0; /// 選択されたアイテムの個数

	uint _totalCost = 0; /// 選択されたアイテムの保管コスト
	
	/// <summary>
	/// Set to false from the moment a move or failure dialog opens until that dialog's
	/// actionOnClosed runs; changeRepository, onClickDetail and onCountChanged all check it.
	/// </summary>
	bool _isSelectable = true;

	/// <summary>
	/// Holds the count last accepted for each row; a row whose count drops to zero is removed
	/// rather than stored with zero.
	/// </summary>
	Dictionary<MyItemData, uint> _selectedItems = new Dictionary<MyItemData, uint>(); /// 選択されたアイテム

	protected ItemRepository currentRepository {
		get { return _scrollView.repository; }
	}

	/// <summary>
	/// Any repository other than Bag or ItemBox maps to Unassigned, which makes onClickMove return
	/// no dialog.
	/// </summary>
	protected ItemRepository targetRepository {
		get {
			switch (_scrollView.repository) {
				case ItemRepository.Bag:
					return ItemRepository.ItemBox;
				case ItemRepository.ItemBox:
					return ItemRepository.Bag;
				default:
					return ItemRepository.Unassigned;
			}
		}
	}
	
	/// <summary>
	/// openDialog receives a factory, and returning null from it means no dialog is shown; every
	/// non-null path locks selection first and unlocks it only when the dialog closes.
	/// </summary>
	public void onClickMove() {
		openDialog(() => {
			if (targetRepository == ItemRepository.Unassigned) {
				// 何もしない
				return null;
			}
			
			_isSelectable = false;

			// With nothing selected, an information dialog replaces the management dialog, but
			// selection stays locked until it is closed.
			if (_totalCount == 0) {
				SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Unavailable);

				var title = locale.information.getTextOrEmpty("item_management_failure_title");
				var message = locale.information.getTextOrEmpty("item_management_failure_unselect");
				var dialog = uiRoot.showInformation(title, message);
				dialog.actionOnClosed += () => {
					_isSelectable = true;
				};
				return dialog;
			}
			
			SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Decide);

			var managementDialog = uiRoot.createDialog<ItemManagementDialog>(ResourcePath.Dialog.ItemManagementDialog);
			// ItemEnumerator wraps the live dictionary, so the dialog enumerates whatever the
			// selection holds at that moment.
			managementDialog.setup(new ItemEnumerator(_selectedItems), _totalCount, _totalCost, targetRepository);
			// The order matters: processMove reads _selectedItems, so it must run before
			// cancelSelection clears it, and refreshPossession then shows the container totals
			// after the move.
			managementDialog.actionOnMove += () => {
				processMove();
				cancelSelection();
				refreshPossession();
			};
			managementDialog.actionOnClosed += () => {
				_isSelectable = true;
			};

			return managementDialog;
		});
	}

	public void onClickSwitchBag() {
		if (changeRepository(ItemRepository.Bag)) {
			SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Decide);
		} else {
			SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Unavailable);
		}
	}

	public void onClickSwitchBox() {
		if (changeRepository(ItemRepository.ItemBox)) {
			SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Decide);
		} else {
			SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Unavailable);
		}
	}

	/// <summary>
	/// Rows from both containers are added, each tagged with the container it came from, and the
	/// list is sorted once after all of them are added; changeRepository returns early if Bag is
	/// already shown.
	/// </summary>
	public override void setup() {
		base.setup();

		// 初期化
		_isSelectable = true;
		changeRepository(ItemRepository.Bag);
		
		// アイテム達を追加
		{
			var playData = SingletonGameObject<DataManager>.instance.playData;
			foreach (var item in playData.itemsInBag) {
				_scrollView.addData(new MyItemData(item, ItemRepository.Bag), true);
			}
			foreach (var item in playData.itemsInBox) {
				_scrollView.addData(new MyItemData(item, ItemRepository.ItemBox), true);
			}
			_scrollView.sort();
		}

		refreshPossession();
	}

	public override void onOpened() {
		base.onOpened();

		// Redraws the visible rows each time the view finishes opening.
		_scrollView.updateContents();
	}

	/// <summary>
	/// Returns the view to the Bag side and the Attack tab with no rows and no selection; OfficeUI
	/// calls this from its Awake.
	/// </summary>
	public override void clean() {
		// 初期化
		base.clean();
		_isSelectable = true;
		changeRepository(ItemRepository.Bag);
		_categoryTabGroup.setCategory(ItemCategory.Attack);
		_scrollView.clear();
		cancelSelection();
	}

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
		DebugUtil.assert(_background != null, "_background is null.");
		DebugUtil.assert(_backgroundInBag != null, "_backgroundInBag is null.");
		DebugUtil.assert(_backgroundInBox != null, "_backgroundInBox is null.");
		DebugUtil.assert(_bagButtonImage != null, "_bagButtonImage is null.");
		DebugUtil.assert(_boxButtonImage != null, "_boxButtonImage is null.");
		DebugUtil.assert(_moveButtonTextImage != null, "_moveButtonTextImage is null.");
		DebugUtil.assert(_moveToBagTextSprite != null, "_moveToBagTextSprite is null.");
		DebugUtil.assert(_moveToBoxTextSprite != null, "_moveToBoxTextSprite is null.");

		// These subscriptions connect the tab group and the scroll view's rows to the selection
		// logic below.
		_categoryTabGroup.actionOnChanged += onChangeCategory;
		_scrollView.actionOnClickDetail += onClickDetail;
		_scrollView.actionOnCountChanged += onCountChanged;

		// 表示するカテゴリ設定
		{
			// The array order is the tab order; Special is not among these categories.
			var categories = new ItemCategory[] {
				ItemCategory.Attack,
				ItemCategory.Support,
				ItemCategory.Interference,
				ItemCategory.Accessory,
				ItemCategory.Unidentified,
			};
			_categoryTabGroup.setup(categories);
		}
	}

	/// <summary>
	/// Each selected row's selectedCount is zeroed before the dictionary is cleared, and
	/// updateContents then redraws the rows with those zeros.
	/// </summary>
	void cancelSelection() {
		foreach (var item in _selectedItems.Keys) {
			item.selectedCount = 0;
		}
		_selectedItems.Clear();
		_scrollView.updateContents();

		_totalCount = 0;
		_totalCost = 0;
		
		refreshSelectedDetail();
	}

	/// <summary>
	/// Cost is the bag's total cost shown against maxCost; the box shows only count and capacity.
	/// </summary>
	void refreshPossession() {
		var playData = SingletonGameObject<DataManager>.instance.playData;

		_posessionCountInBagText.text = playData.itemsInBag.totalCount.ToString();
		_posessionCapacityInBagText.text = playData.bagCapacity.ToString();
		_posessionCountInBoxText.text = playData.itemsInBox.totalCount.ToString();
		_posessionCapacityInBoxText.text = playData.boxCapacity.ToString();
		_costText.text = playData.itemsInBag.totalCost.ToString();
		_maxCostText.text = playData.maxCost.ToString();
	}

	void refreshSelectedDetail() {
		_totalCountText.text = _totalCount.ToString();
		_totalCostText.text = _totalCost.ToString();
	}

	/// <summary>
	/// Returns false while locked or when the requested side is already shown, and the click
	/// handlers play the unavailable sound for that. A successful switch always ends in
	/// cancelSelection, so a selection never spans both containers.
	/// </summary>
	bool changeRepository(ItemRepository repository) {
		if (! _isSelectable) {
			return false;
		}
		
		if (_scrollView.repository == repository) {
			return false;
		}

		// リポジトリを変えた時にスクロール位置をリセットしている
		// これはリポジトリを変えた時に補充数が変化した時に
		// リセットされるようになる位置が上に行きすぎてしまうため
		// それを防ぐために挙動をあわせている
		_scrollView.repository = repository;
		_scrollView.reposition();
		_scrollView.refresh();
		_scrollView.sort();
		
		// 色切り替え
		_bagButtonImage.color = (repository == ItemRepository.Bag) ? Color.white : _unselectedButtonColor;
		_boxButtonImage.color = (repository == ItemRepository.ItemBox) ? Color.white : _unselectedButtonColor;

		// 背景の切り替え
		switch (repository) {
			case ItemRepository.Bag:
				_background.sprite = _backgroundInBag;
				// The bag view's move button shows the move-to-box text, and the box view's shows
				// move-to-bag; SetNativeSize fits the image to whichever sprite is set.
				_moveButtonTextImage.sprite = _moveToBoxTextSprite;
				_moveButtonTextImage.SetNativeSize();
				break;
			case ItemRepository.ItemBox:
				_background.sprite = _backgroundInBox;
				_moveButtonTextImage.sprite = _moveToBagTextSprite;
				_moveButtonTextImage.SetNativeSize();
				break;
			default:
				DebugUtil.assert(false, "Unexpected Type: " + repository);
				break;
		}
		
		cancelSelection();

		return true;
	}

	void onChangeCategory(ItemCategory category) {
		_scrollView.onChangeCategory(category);
		_scrollView.sort();
	}

	void onClickDetail(ItemData data) {
		if (! _isSelectable) {
			return;
		}

		openDialog(() => {
			SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Decide);
			var detailDialog = uiRoot.createDialog<ItemDetailDialog>(ResourcePath.Dialog.ItemDetailDialog);
			detailDialog.setup(data);
			return detailDialog;
		});
	}

	/// <summary>
	/// While locked, the row's count is reverted to the last accepted value. Otherwise the row's
	/// old contribution is taken out of the totals and the new one added. For example, with cost 5
	/// and 2 previously selected (totals 2 and 10), choosing 3 subtracts to 0 and 0, then adds to 3
	/// and 15.
	/// </summary>
	void onCountChanged(MyItemData data) {
		if (! _isSelectable) {
			cancelCountChanged(data);
			return;
		}
		
		var nextCount = data.selectedCount;

		// 前回の選択が存在していれば一度取り除いてからやり直す
		uint currentCount = 0;
		if (_selectedItems.TryGetValue(data, out currentCount)) {
			// The totals are unsigned, so each subtraction is clamped at zero instead of wrapping
			// to a huge value.
			if (_totalCount > currentCount) {
				_totalCount -= currentCount;
			} else {
				_totalCount = 0;
			}

			var currentCost = data.item.cost * currentCount;
			if (_totalCost > currentCost) {
				_totalCost -= currentCost;
			} else {
				_totalCost = 0;
			}
		}

		// 再計算
		if (nextCount > 0) {
			_totalCount += nextCount;

			var nextCost = data.item.cost * nextCount;
			_totalCost += nextCost;

			// 更新
			_selectedItems[data] = nextCount;
		} else {
			// 変更なし
			_selectedItems.Remove(data);
		}

		refreshSelectedDetail();
	}

	/// <summary>
	/// Puts back the count recorded in _selectedItems, or zero if the row was never recorded.
	/// </summary>
	void cancelCountChanged(MyItemData data) {
		uint currentCount = 0;
		if (_selectedItems.TryGetValue(data, out currentCount)) {
			data.selectedCount = currentCount;
		} else {
			data.selectedCount = 0;
		}
	}

	/// <summary>
	/// Moves each selected entry between the play data's bag and box containers and updates the
	/// rows to match. Special items, unrecognised item types and rows not from the shown side are
	/// skipped. A row is removed when its whole stack leaves, and a new row is added on the target
	/// side for what arrived.
	/// </summary>
	void processMove() {
		var playData = SingletonGameObject<DataManager>.instance.playData;

		foreach (var pair in _selectedItems) {
			var myItem = pair.Key;
			var item = myItem.item;
			var count = pair.Value;

			if (item.category == ItemCategory.Special) {
				// 移動できないので飛ばす
				continue;
			}

			if (myItem.repository != currentRepository) {
				// 存在しない可能性のある場所からの移動は不正
				continue;
			}

			ItemContainer from = null;
			ItemContainer to = null;
			if (currentRepository == ItemRepository.Bag) {
				from = playData.itemsInBag;
				to = playData.itemsInBox;
			} else {
				from = playData.itemsInBox;
				to = playData.itemsInBag;
			}

			bool shouldRemove = false;

			AbstractItemLocalData addedItem = null;
			if (item is ItemLocalData) {
				var identifiedItem = (ItemLocalData)item;

				// The count is capped at what is held. For example, holding 4 with 6 selected
				// moves 4 and removes the row.
				if (count >= identifiedItem.count) {
					// 現在の保持数以上は指定できない
					count = identifiedItem.count;

					// 保持数分の移動なので必ず削除
					shouldRemove = true;
				}
				
				var moved = from.moveIdentifiedItem(to, identifiedItem.key, count);
				// A new target-side row is added only when the moved amount equals the requested
				// count.
				if (moved.count == count) {
					addedItem = moved;
				}
			} else if (item is UnidentifiedItemLocalData) {
				var unidentifiedItem = (UnidentifiedItemLocalData)item;

				// 常に保持数分の移動なので必ず削除
				shouldRemove = true;

				// An unidentified item moves as a single whole entry, so its source row is always
				// removed.
				addedItem = from.moveUnidentifiedItem(to, unidentifiedItem);
			} else {
				// 謎に特別なアイテムだが必ず処理を飛ばす
				continue;
			}

			if (shouldRemove) {
				_scrollView.removeData(myItem);
			}

			if (addedItem != null) {
				// 移動先に追加
				_scrollView.addData(new MyItemData(addedItem, targetRepository), false);
				// Sorting runs after each added row, so the list stays ordered after every item is
				// moved.
				_scrollView.sort();
			}
		}
	}

	/// <summary>
	/// Turns each selected entry into an ItemData built from the item's master, the selected count
	/// and its identified flag. It does this lazily, reading the dictionary each time it is
	/// enumerated.
	/// </summary>
	class ItemEnumerator : IEnumerable<ItemData> {
		Dictionary<MyItemData, uint> _items = null;

		public ItemEnumerator(Dictionary<MyItemData, uint> items) {
			_items = items;
		}

		IEnumerator IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}

		public IEnumerator<ItemData> GetEnumerator() {
			foreach (var pair in _items) {
				var myItem = pair.Key;
				var count = pair.Value;
				yield return new ItemData(myItem.item.master, count, myItem.item.isIdentified);
			}
		}
	}
}
