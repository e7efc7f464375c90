/*
 * Runs the inn screen. Opening shows its menu and top bar, and closing hides the menu. Once the
 * scene is interactable and no dialog is open, the stay button plays a rewarded video ad. A
 * positive reward count forces a salary check and records an analytics event, and an ad that
 * cannot be shown produces an information dialog.
 */
using UnityEngine;

/// <summary>
/// 宿屋UI。
/// </summary>
public class InnUI : AbstractFacilityUI
{
    /// <summary>メニュー表示用コンテナへの参照。</summary>
    [SerializeField]
    Transform _menuRoot;

    /// <summary>
    /// [泊まる]ボタンを押したときの処理。
    /// </summary>
    public void onClickStay()
    {
        if (!scene.checkInteractable())
        {
            return;
        }

        // Presses are dropped while any dialog is open, before any sound plays.
        if (uiRoot.hasDialogs)
        {
            return;
        }

        SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Decide);

        processVideoAds();
    }

    /// <summary>
    /// 開くときの処理。
    /// </summary>
    public override void onOpening()
    {
        base.onOpening();

        _menuRoot.gameObject.SetActive(true);

        // 上メニューのセットアップ。
        uiController.topController.setup(locale.name.getTextOrEmpty("inn"), EventCharacterType.Inn);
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
    /// フロント表示物を閉じたときの処理。
    /// </summary>
    public override void onClosedFront()
    {
        base.onClosedFront();
        resetFront();
    }

    /// <summary>
    /// 初期化。
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        DebugUtil.assert(_menuRoot != null, "_menus is null.");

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
    }

    /// <summary>
    /// 動画広告を再生。
    /// </summary>
    void processVideoAds()
    {
        bool result = scene.showRewardedAd(this.receiveReward);
        // Only a false return is handled here; the reward itself arrives through receiveReward.
        if (!result)
        {
            string title = locale.information.getTextOrEmpty("ads_error_title");
            string message = locale.information.getTextOrEmpty("ads_error_message");
            uiRoot.showInformation(title, message);
        }
    }

    /// <summary>
    /// 報酬を受け取って事後処理を行う。
    /// </summary>
    void receiveReward(int count)
    {
        // A count of zero or below leaves the salary untouched and records no analytics event.
        if (count <= 0)
        {
            return;
        }

        // 待機時間を飛ばす。
        scene.checkSalary(forced: true);

        AnalyticsUtil.Ads_ReceiveRewards(AdsType.Inn);
    }
}
