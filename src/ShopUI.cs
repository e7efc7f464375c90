/*
 * Shop menu that opens the purchase, sale and video-ads views as front UI and sets the top bar to
 * the shop title and shop character on opening. It remembers whether the purchase view was opened
 * during this visit, and on leaving it clears play data's new-product groups only in that case.
 * Awake hides the menu, then cleans and hides all three front views.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopUI : AbstractFacilityUI {
    [SerializeField] private Transform _menuRoot = null;
    [SerializeField] private PurchaseView _purchaseView = null;
    [SerializeField] private SaleView _saleView = null;

    [SerializeField] private VideoAdsView _adsView = null;

    /// <summary>
    /// Reset in onOpening on each visit and set by the callback passed when opening the purchase
    /// view.
    /// </summary>
    private bool _openPurchaseOnce;

    //=========================================================

    /// <summary>
    /// 背面UIを開くときに呼ばれる.
    /// </summary>
    public override void onClickBack() {
        // New-product groups are cleared only if the purchase view was opened during this visit.
        if(_openPurchaseOnce) {
            var play = SingletonGameObject<DataManager>.instance.playData;
            play.newProductGroups.Clear();
        }

        base.onClickBack();
    }

    /// <summary>
    /// 購入ボタンを押す.
    /// </summary>
    public void onClickBuy() {
        this.onClickOpenFrontUI(_purchaseView, () => {
            _openPurchaseOnce = true;
        });
    }

    /// <summary>
    /// 売却ボタンを押す.
    /// </summary>
    public void onClickSell() {
        this.onClickOpenFrontUI(_saleView);
    }

    /// <summary>
    /// 動画広告を見るボタンを押す.
    /// </summary>
    public void onClickVideoAds() {
        this.onClickOpenFrontUI(_adsView);
    }

    //----------------------------------------------------------

    public override void onOpening() {
        base.onOpening();

        _openPurchaseOnce = false;

        _menuRoot.gameObject.SetActive(true);

        this.uiController.topController.setup(locale.name.getTextOrEmpty("shop"), EventCharacterType.Shop);
    }

    public override void onOpened() {
        base.onOpened();

        // チュートリアル.
        this.scene.nextTutorial(TutorialTownEventTiming.FirstShop);
    }

    public override void onClosed() {
        base.onClosed();

        _menuRoot.gameObject.SetActive(false);
    }

    //----------------------------------------------------------

    protected override void Awake() {
        base.Awake();

        DebugUtil.assert(_menuRoot != null, "_menus is null.");
        DebugUtil.assert(_purchaseView != null, "_purchaseView is null.");
        DebugUtil.assert(_saleView != null, "_saleView is null.");

        // The menu stays hidden until onOpening shows it, and onClosed hides it again.
        _menuRoot.gameObject.SetActive(false);

        this.resetFront();
    }

    /// <summary>
    /// フロント側を初期化.
    /// </summary>
    private void resetFront() {
        // Each front view is cleaned and deactivated, so none shows until a menu button opens it.
        _purchaseView.clean();
        _saleView.clean();
        _adsView.clean();

        _purchaseView.gameObject.SetActive(false);
        _saleView.gameObject.SetActive(false);
        _adsView.gameObject.SetActive(false);
    }
}
