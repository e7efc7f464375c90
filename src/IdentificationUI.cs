/*
 * Drives the identification facility screen. Opening shows its menu and sets up the top bar, and
 * closing hides the menu. Its two buttons hand either the identification view or the sale view to
 * the base class's onClickOpenFrontUI. Awake checks the serialized references, then hides the menu
 * and both views so that nothing shows before the first opening.
 */
using UnityEngine;

/// <summary>
/// 鑑定施設UI。
/// </summary>
public class IdentificationUI : AbstractFacilityUI
{
    /// <summary>メニュー表示用コンテナへの参照。</summary>
    [SerializeField]
    Transform _menuRoot;

    /// <summary>鑑定画面表示コンテナへの参照。</summary>
    [SerializeField]
    IdentificationView _identificationView;

    /// <summary>売却画面表示コンテナへの参照。</summary>
    [SerializeField]
    SaleView _saleView;

    /// <summary>
    /// 鑑定ボタンを押したときの処理。
    /// </summary>
    public void onClickIdentify()
    {
        onClickOpenFrontUI(_identificationView);
    }

    /// <summary>
    /// 売却ボタンを押したときの処理。
    /// </summary>
    public void onClickSell()
    {
        onClickOpenFrontUI(_saleView);
    }

    /// <summary>
    /// 開くときの処理。
    /// </summary>
    public override void onOpening()
    {
        base.onOpening();

        _menuRoot.gameObject.SetActive(true);

        // 上メニューのセットアップ。
        uiController.topController.setup(locale.name.getTextOrEmpty("identification"), EventCharacterType.Identifier);
    }

    /// <summary>
    /// 閉じたときの処理。
    /// </summary>
    public override void onClosed()
    {
        base.onClosed();
        _menuRoot.gameObject.SetActive(false);
    }

    /// <summary>
    /// 初期化。
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        // These asserts only check the Inspector wiring; the lines below dereference all three
        // fields.
        DebugUtil.assert(_menuRoot != null, "_menus is null.");
        DebugUtil.assert(_identificationView != null, "_identificationView is null.");
        DebugUtil.assert(_saleView != null, "_saleView is null.");

        // 最初は非表示。
        _menuRoot.gameObject.SetActive(false);

        // フロントの状態をリセット。
        resetFront();
    }

    /// <summary>
    /// フロントの状態をリセットする。
    /// </summary>
    void resetFront()
    {
        // フロント表示物をリセットして非表示。
        _identificationView.clean();
        // Both views are cleaned and deactivated, so each front starts empty and hidden until its
        // button opens it.
        _saleView.clean();
        _identificationView.gameObject.SetActive(false);
        _saleView.gameObject.SetActive(false);
    }
}
