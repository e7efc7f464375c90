/*
 * Offers a rewarded video ad and lists the five possible rewards. setup reads the current reward
 * set from play data and creates one cell per item, and clean destroys those cells. Watching asks
 * the scene to show an ad. When the ad reports a positive count, the next trial's item goes into
 * the box, the data is saved, and a result dialog opens whose yes button starts another ad after
 * the dialog closes.
 */
using UnityEngine;

/// <summary>
/// 広告動画表示画面のビュークラス.
/// </summary>
public class VideoAdsView : AbstractFacilityView {
    /// <summary>
    /// 報酬の親 .
    /// </summary>
    [SerializeField]
    private Transform _rewardRoot;

    /// <summary>
    /// セル.
    /// </summary>
    [SerializeField]
    private VideoAdsRewardCell _cellPrefab;

    /// <summary>
    /// 報酬.
    /// </summary>
    private VideoAdsRewardMasterData _reward = null;

    /// <summary>
    /// The click is ignored when the scene is not interactable, a dialog is open, or the controller
    /// is closed or mid-transition; the decide sound plays only after all of these checks pass.
    /// </summary>
    public void onClickWatch() {
        if (!scene.checkInteractable()) {
            return;
        }

        if (uiRoot.hasDialogs) {
            return;
        }

        if ((!uiController.opened) || uiController.isInTransition) {
            return;
        }
        
        SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Decide);

        processVideoAds();
    }

    public override void setup() {
        base.setup();

        PlayData playData = SingletonGameObject<DataManager>.instance.playData;
        _reward = playData.getCurrentVideoAdsReward();

        // Grades 1 to 5 are paired with item1 to item5 of the current reward, in that order.
        addRewardCell(new VideoAdsRewardCell.Data(1, _reward.item1));
        addRewardCell(new VideoAdsRewardCell.Data(2, _reward.item2));
        addRewardCell(new VideoAdsRewardCell.Data(3, _reward.item3));
        addRewardCell(new VideoAdsRewardCell.Data(4, _reward.item4));
        addRewardCell(new VideoAdsRewardCell.Data(5, _reward.item5));
    }

    public override void clean() {
        base.clean();

        // Destroys every cell setup created, so the next setup does not stack a second set of
        // five.
        _rewardRoot.destroyChildren();
        _reward = null;
    }

    /// <summary>
    /// こちらから任意で呼ぶ Awake です.
    /// アタッチされたオブジェクトが生成された際に,1度だけ呼ばれます.
    /// </summary>
    protected override void Awake() {
        base.Awake();

        DebugUtil.assert(_rewardRoot != null, "_rewardRoot is null.");
    }

    /// <summary>
    /// 報酬を追加.
    /// </summary>
    private void addRewardCell(VideoAdsRewardCell.Data data) {
        VideoAdsRewardCell cell = VideoAdsRewardCell.Instantiate(_cellPrefab);
        cell.transform.SetParent(_rewardRoot, false);
        cell.setup(data);

        // The view subscribes to each new cell; clean destroys the cells rather than
        // unsubscribing.
        cell.actionOnClickDetail += onClickDetail;
    }

    /// <summary>
    /// 詳細を見る.
    /// </summary>
    private void onClickDetail(ItemData data) {
        if (!scene.checkInteractable()) {
            return;
        }

        openDialog(() => {
            SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Decide);

            ItemDetailDialog dialog = uiRoot.createDialog<ItemDetailDialog>(ResourcePath.Dialog.ItemDetailDialog);
            dialog.setup(data);
            return dialog;
        });
    }

    /// <summary>
    /// 動画処理.
    /// </summary>
    private void processVideoAds() {
        // showRewardedAd is given receiveReward as the callback; when it returns false, an error
        // information box is shown instead.
        bool result = scene.showRewardedAd(receiveReward);
        
        if (!result) {
            string title = locale.information.getTextOrEmpty("ads_error_title");
            string message = locale.information.getTextOrEmpty("ads_error_message");
            uiRoot.showInformation(title, message);
            return;
        }
    }

    /// <summary>
    /// 報酬を受け取る.
    /// </summary>
    private void receiveReward(int count) {
        // A count of zero or less grants nothing and opens no dialog.
        if (count <= 0) {
            return;
        }

        // The trial number from nextTrial selects the reward item and is also passed to the result
        // dialog.
        uint current = _reward.nextTrial();
        ItemMasterData item = _reward.getReward(current);

        PlayData playData = SingletonGameObject<DataManager>.instance.playData;
        playData.itemsInBox.addIdentifiedItem(item);

        SingletonGameObject<DataManager>.instance.save();

        AnalyticsUtil.Ads_ReceiveRewards(AdsType.Shop);

        VideoAdsResultDialog dialog = uiRoot.createDialog<VideoAdsResultDialog>(ResourcePath.Dialog.VideoAdsResultDialog);
        dialog.setup(new VideoAdsResultDialog.Param(current, item));

        dialog.actionOnYes += () => {
            // Yes only registers a close handler, so the next ad starts after the dialog has
            // finished closing.
            dialog.actionOnClosed += () => { processVideoAds(); };// もう一度.
            return true;
        };
    }
}
