/*
 * One row of the video-ad reward list. setup shows the item through an inner item cell and sets a
 * localized prize label filled with the grade. Detail clicks on the inner cell are passed to
 * actionOnClickDetail listeners as that cell's item data.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 広告動画表示画面のセルクラス.
/// </summary>
public class VideoAdsRewardCell : AbstractDataCell<VideoAdsRewardCell.Data> {

    public class Data {
        public uint grade;

        public ItemMasterData item;

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        public Data(uint grade, ItemMasterData item) {
            this.grade = grade;
            this.item = item;
        }
    }

    /// <summary>
    /// アイテムセル.
    /// </summary>
    [SerializeField]
    private CommonItemCell _itemCell = null;

    /// <summary>
    /// 種類.
    /// </summary>
    [SerializeField]
    private Text _gradeText = null;

    /// <summary>
    /// Starts as an empty delegate, so it can be invoked without a null check when nothing has
    /// subscribed.
    /// </summary>
    private Action<ItemData> _actionOnClickDetail = (data) => { };

    public event Action<ItemData> actionOnClickDetail {
        add { _actionOnClickDetail += value; }
        remove { _actionOnClickDetail -= value; }
    }

    /// <summary>
    /// 設定.
    /// </summary>
    public override void setup(Data data) {
        base.setup(data);

        _itemCell.setup(new CommonItemCellData(data.item));
        // The ads_prize text is formatted with a named value grade taken from the data; grade 3
        // supplies 3.
        _gradeText.text = locale.information.getTextOrEmpty("ads_prize").formatByName(new Dictionary<string, object>() {
            { "grade", data.grade },
        });
    }
    
    protected override void Awake() {
        base.Awake();
        DebugUtil.assert(_itemCell != null, "_itemCell is null.");
        DebugUtil.assert(_gradeText != null, "_gradeText is null.");
        // Subscribed once here rather than in setup, so calling setup again does not add a second
        // handler.
        _itemCell.actionOnClickDetail += onClickDetail;
    }

    private void onClickDetail(CommonItemCell cell) {
        _actionOnClickDetail(cell.data.itemData);
    }
}
