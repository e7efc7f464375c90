/*
 * A yes/no confirmation for moving a set of items to the bag or the item box. setup shows the
 * count and cost, picks a message for the target repository and fills the sorted item list. Yes
 * runs onClickMove. That method asks the play data whether the listed items can go to the target.
 * On an error it opens an error dialog and stops; otherwise it raises actionOnMove and reports
 * success.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// アイテム管理ダイアログ.
/// </summary>
public class ItemManagementDialog : AbstractCommonYesNoDialog {
	//=========================================================================
	// 変数
	//=========================================================================
	/// <summary>
	/// アイテムスクロールビュー.
	/// </summary>
	[SerializeField]
	private ItemSimpleScrollView _scrollView = null;
	
	/// <summary>
	/// メッセージ文字.
	/// </summary>
	[SerializeField]
	private Text _messageText = null;

	/// <summary>
	/// 合計数文字.
	/// </summary>
	[SerializeField]
	private Text _totalCountText = null;

	/// <summary>
	/// 合計コスト文字.
	/// </summary>
	[SerializeField]
	private Text _totalCostText = null;

	/// <summary>
	/// 移動後アクション.
	/// </summary>
	private Action _actionOnMove = () => {};
	
	/// <summary>
	/// 移動リポジトリ.
	/// </summary>
	private ItemRepository _targetRepository = ItemRepository.Unassigned;

	//=========================================================================
	// イベント
	//=========================================================================
	/// <summary>
	/// 移動成功時イベント.
	/// </summary>
	public event Action actionOnMove {
		add { _actionOnMove += value; }
		remove { _actionOnMove -= value; }
	}

	//=========================================================================
	// public
	//=========================================================================
	/// <summary>
	/// セットアップ.
	/// </summary>
	public void setup(IEnumerable<ItemData> items, uint totalCount, uint totalCost, ItemRepository targetRepository) {
		this._totalCountText.text = totalCount.toCommaSeparatedString();
		this._totalCostText.text = totalCost.toCommaSeparatedString();

		// Only Bag and ItemBox set a message. Any other value asserts and leaves the message text
		// as it was, but is still stored below.
		switch(targetRepository) {
			case ItemRepository.Bag:
				this._messageText.text = this.locale.information.getTextOrEmpty("item_management_to_bag_message");
				break;
			case ItemRepository.ItemBox:
				this._messageText.text = this.locale.information.getTextOrEmpty("item_management_to_box_message");
				break;
			default:
				DebugUtil.assert(false, "Unexpected Type: " + targetRepository);
				break;
		}

		this._targetRepository = targetRepository;

		// The list is cleared before refilling. The items left in the scroll view are the ones
		// checked on yes.
		this._scrollView.clear();
		this._scrollView.addDataRange(items);
		this._scrollView.sort();
	}
	
	//=========================================================================
	// Unity
	//=========================================================================
	/// <summary>
	/// 初期化.
	/// </summary>
	protected override void Awake() {
		base.Awake();
		DebugUtil.assert(this._scrollView != null, "_scrollView is null.");
		DebugUtil.assert(this._messageText != null, "_messageText is null.");
		DebugUtil.assert(this._totalCountText != null, "_totalCountText is null.");
		DebugUtil.assert(this._totalCostText != null, "_totalCostText is null.");

		// Registered in Awake, so the yes button is wired before any setup call.
		this.actionOnYes += this.onClickMove;
	}
	
	/// <summary>
	/// 初期化.
	/// </summary>
	protected override void Start () {
		base.Start();
		this.frame.title.text = this.locale.information.getTextOrEmpty("item_management_title");
	}

	//=========================================================================
	// private
	//=========================================================================
	/// <summary>
	/// 持ち込めるアイテムか確認ダイアログの表示可否.
	/// 戻り値: true表示する、false表示しない
	/// </summary>
	private bool checkBringableItems() {
		// An Unassigned target returns false with no error dialog, so yes then neither moves nor
		// explains.
		if(this._targetRepository == ItemRepository.Unassigned) {
			return false;		// 管理するものとして望ましくない条件かつ、今は使わない条件
		}

		var playData = DataManager.instance.playData;
		// The check runs on the items currently in the scroll view's dataList, not on the original
		// enumerable passed to setup.
		var checkResults = playData.canBringItemsTo(this._scrollView.dataList, this._targetRepository);
		var errorMessage = ItemManagementErrorTypeUtil.toMessage(checkResults, this._targetRepository);
		// A non-null message from toMessage means at least one problem. The error dialog opens
		// with the unavailable sound, and false is returned.
		if (errorMessage != null) {
			this.openDialog (() => {
				SoundManager.instance.playSE(ResourcePath.SE.Common_Unavailable);
				var title = this.locale.information.getTextOrEmpty("item_management_failure_title");
				var message = this.locale.information.getTextOrEmpty("item_management_failure_message");
				var dialog = this.uiRoot.createDialog<ItemManagementErrorDialog>(ResourcePath.Dialog.ItemManagementErrorDialog);
				dialog.setup(title, message, errorMessage);
				return dialog;
			});
			return false;
		}

		return true;
	}
	//=========================================================================
	// イベント
	//=========================================================================
	/// <summary>
	/// 移動押下.
	/// </summary>
	private bool onClickMove() {
		if(!this.checkBringableItems()) {
			return false;		// 手持ち変更失敗ダイアログ出して終了
		}
		// Subscribers are notified only after the check passes. The true result reports the move
		// as successful to the yes handler.
		this._actionOnMove();
		// 移動成功
		return true;
	}
}
