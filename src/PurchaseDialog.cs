/// <summary>
/// 商品購入のダイアログ.
/// </summary>
public class PurchaseDialog : AbstractCommonYesNoDialog {
  //================================================================================
  // Serializable
  //================================================================================
  // 非選択のボタンの色.
  [UnityEngine.SerializeField]
  private UnityEngine.Color _unselectedButtonColor;
  // スクロールビュー.
  [UnityEngine.SerializeField]
  private ItemSimpleScrollView _scrollView;
  // 合計金額.
  [UnityEngine.SerializeField]
  private UnityEngine.UI.Text _totalPriceText;
  // カバンボタンの画像.
  [UnityEngine.SerializeField]
  private UnityEngine.UI.Image _bagButtonImage;
  // 収納ボタンの画像.
  [UnityEngine.SerializeField]
  private UnityEngine.UI.Image _boxButtonImage;


  //================================================================================
  // Variables
  //================================================================================
  // 合計金額.
  private ulong _totalPrice;
  // 指定先.
  private ItemRepository _targetRepository;


  //================================================================================
  // Property
  //================================================================================
  /// <summary>
  /// 購入した時のイベント.
  /// </summary>
  public event System.Action actionOnPurchase {
    add { _actionOnPurchase += value; }
    remove { _actionOnPurchase -= value; }
  }

  /// <summary>
  /// アイテムリスト.
  /// </summary>
  protected System.Collections.Generic.IEnumerable<ItemData> items {
    // The items are whatever setup added to the scroll view. The bring check and processPurchase
    // therefore read the same list the player sees.
    get { return _scrollView.dataList; }
  }


  //================================================================================
  // Event
  //================================================================================
  // 購入ボタンが押された時.
  public void onClickPurchase() {
    // 多重押し防止
    if (!opened || closing) {
      // Presses are ignored before opening finishes or while closing, so a purchase cannot run
      // twice.
      return;
    }

    // 0個は購入不可
    if (_scrollView.count == 0u) {
      // With a count of 0, the unavailable sound plays and nothing else happens.
      SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Unavailable);
      return;
    }

    // 持久とく持個数チェック
    if (!checkBringableItems()) {
      // The bag and box capacity check runs before the money check. A purchase that will not fit
      // shows the capacity error even when money is also short.
      return;
    }

    PlayData playData = SingletonGameObject<DataManager>.instance.playData;
    // Money is compared with the total passed to setup, not a total worked out from the items. For
    // example, 1,000 money buys a 1,000 total but not a 1,001 total.
    if (playData.money >= _totalPrice) {
      // お金足りてる

      // SE ショップ買い物
      SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Town_Buy);

      processPurchase();
      // 閉じる
      close(true);
    } else {
      // お金が足りない
      openDialog(() => {
        // SE 使用不可
        SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Unavailable);

        string title = locale.information.getTextOrEmpty("purchase_failure_title");
        string message = locale.information.getTextOrEmpty("purchase_failure_lack_of_money");
        return uiRoot.showInformation(title, message);
      });
    }
  }

  // カバンボタンが押された時.
  public void onClickSwitchBag() {
    // changeRepository returns false when the bag is already selected, which picks the unavailable
    // sound.
    if (changeRepository(ItemRepository.Bag)) {
      // SE 決定
      SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Decide);
    } else {
      // SE 使用不可
      SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Unavailable);
    }
  }

  // 収納ボタンが押された時.
  public void onClickSwitchBox() {
    // Switching to the item box works the same way: reselecting it plays the unavailable sound.
    if (changeRepository(ItemRepository.ItemBox)) {
      // SE 決定
      SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Decide);
    } else {
      // SE 使用不可
      SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Unavailable);
    }
  }


  //================================================================================
  // Function
  //================================================================================
  /// <summary>
  /// 情報を設定する.
  /// </summary>
  public void setup(System.Collections.Generic.IEnumerable<ItemData> items, ulong totalPrice) {
    // setup must run before Start, because refresh in Start shows this total. The list is cleared
    // first, so calling setup again replaces the items.
    _totalPrice = totalPrice;
    _scrollView.clear();
    _scrollView.addDataRange(items);
    // Sorting with null uses the scroll view's default order, by master id.
    _scrollView.sort(null);
  }


  //================================================================================
  // MonoBehaviour
  //================================================================================
  // Awake.
  protected override void Awake() {
    base.Awake();

    DebugUtil.assert(_scrollView != null, "_scrollView is null.");
    DebugUtil.assert(_totalPriceText != null, "_totalPrice is null.");
    DebugUtil.assert(_bagButtonImage != null, "_bagButtonImage is null.");
    DebugUtil.assert(_boxButtonImage != null, "_boxButtonImage is null.");

    // Yes runs the purchase handler and returns false. Closing is left to the purchase path, which
    // closes only after a successful buy.
    actionOnYes += () => {
      onClickPurchase();
      return false;
    };
  }

  // Start.
  protected override void Start() {
    base.Start();

    frame.title.text = locale.information.getTextOrEmpty("purchase_title");

    refresh();
  }


  //================================================================================
  // Private
  //================================================================================
  // 作成可能個数の計算.
  private uint calcAvailableCount() {
    return 99u;
  }

  // 表示を更新する.
  private void refresh() {
    _totalPriceText.text = _totalPrice.toCommaSeparatedString();
    // The bag is selected as the destination, and both button colors are set through
    // changeRepository.
    changeRepository(ItemRepository.Bag);
  }

  // 指定先を変更する.
  private bool changeRepository(ItemRepository repository) {
    // 現在と同じものへの変更
    if (_targetRepository == repository) {
      // Reselecting the current destination changes nothing and reports false.
      return false;
    }

    _targetRepository = repository;
    // The selected button is drawn white and the other in the unselected color.
    _bagButtonImage.color = (repository == ItemRepository.Bag) ? UnityEngine.Color.white : _unselectedButtonColor;
    _boxButtonImage.color = (repository == ItemRepository.ItemBox) ? UnityEngine.Color.white : _unselectedButtonColor;

    return true;
  }

  // 持ちかばん、収納BOXに持てるかどうか.
  private bool checkBringableItems() {
    // Unassigned means no destination has been chosen yet, so nothing counts as bringable.
    if (_targetRepository == ItemRepository.Unassigned) {
      return false;
    }

    PlayData playData = SingletonGameObject<DataManager>.instance.playData;
    System.Collections.Generic.List<ItemManagementErrorType> isBringableList =
      playData.canBringItemsTo(items, _targetRepository);

    // canBringItemsTo returns error types for the chosen destination, and toMessage turns them
    // into text. The code treats null as meaning every item fits.
    string errorMessage = ItemManagementErrorTypeUtil.toMessage(isBringableList, _targetRepository);
    if (errorMessage != null) {
      openDialog(() => {
        // SE 使用不可
        SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Unavailable);

        // 持ち切れません
        string title = locale.information.getTextOrEmpty("purchase_failure_title");
        string message = locale.information.getTextOrEmpty("purchase_failure_message");
        var errorDialog = uiRoot.createDialog<ItemManagementErrorDialog>(ResourcePath.Dialog.ItemManagementErrorDialog);
        errorDialog.setup(
            title,
            message,
            errorMessage);
        return errorDialog;
      });
      // The check returns false at once, and the error dialog opens through openDialog, so the
      // purchase stops here.
      return false;
    }

    return true;
  }

  // 購入処理.
  private void processPurchase() {
    PlayData playData = SingletonGameObject<DataManager>.instance.playData;

    // お金を支払う
    playData.subtractMoney(_totalPrice);

    // Special-category items go to the special items whatever the destination is. All other items
    // are added with their counts to the bag or, for any other destination, to the item box.
    foreach (ItemData item in items) {
      if (item.category != ItemCategory.Special) {
        // 持ちかばん、収納BOXに入れる
        if (_targetRepository == ItemRepository.Bag) {
          playData.itemsInBag.addIdentifiedItem(item.master, item.count);
        } else {
          playData.itemsInBox.addIdentifiedItem(item.master, item.count);
        }
      } else {
        // その他アイテムに入れる
        playData.addSpecialItem(item.master);
      }
    }

    // ダイアログを閉じる
    close(true);
    // Subscribers are notified only after the money has been taken and the items added.
    _actionOnPurchase();
  }
  /// <summary>
  /// This no-op default lets processPurchase invoke the delegate with no subscribers.
  /// </summary>
  private System.Action _actionOnPurchase = () => {};
}
