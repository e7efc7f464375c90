/*
 * Fills the status screen from the shared play data: player name, grade, a sprite chosen by bag
 * capacity level, an experience gauge, bag item count and capacity, cost totals, and current and
 * next salary. setup reads DataManager's playData once and writes every text and image from it.
 * Awake only asserts that each inspector reference is set. The screen shows the values read at
 * setup time until setup runs again.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ステータス画面のビュークラス.
/// </summary>
public class StatusView : AbstractFacilityView {
    /// <summary>
    /// ユーザー名テキスト.
    /// </summary>
    [SerializeField]
    private Text _nameText;

    /// <summary>
    /// 画像.
    /// </summary>
    [SerializeField]
    private Image _playerImage;

    /// <summary>
    /// 画像のリファレンス.
    /// </summary>
    [SerializeField]
    private PlayerSpriteReference _playerSprites;

    [SerializeField]
    private Text _gradeText;

    [SerializeField]
    private Gauge _expGauge;

    [SerializeField]
    private Text _restExpText;

    [SerializeField]
    private Text _posessionCountInBagText;

    [SerializeField]
    private Text _posessionCapacityInBagText;

    [SerializeField]
    private Text _costText;

    [SerializeField]
    private Text _maxCostText;

    [SerializeField]
    private Text _currentSalaryText;

    [SerializeField]
    private Text _nextSalaryText;

    public override void setup() {
        base.setup();

        // Every value shown below comes from this one PlayData instance held by the DataManager
        // singleton.
        PlayData playData = SingletonGameObject<DataManager>.instance.playData;

        // ゲーム名.
        _nameText.text = playData.name;

        // 現在の階級.
        _gradeText.text = playData.gradeNameWithLevel;

        // プレイヤー画像.
        _playerImage.sprite = _playerSprites.getSprite(playData.bagCapacityLevel);
        // SetNativeSize resizes the image to the chosen sprite's own pixel size, so each bag
        // capacity level's sprite keeps its own dimensions instead of the Image's current rect.
        _playerImage.SetNativeSize();

        // 経験値ゲージ.
        uint currentExp = playData.exp;
        uint restExp = playData.restExpToNextLevel;
        // The gauge range is 0 to currentExp + restExp, and the current value is currentExp. For
        // example, 30 earned and 70 remaining give a range of 0 to 100 with a value of 30.
        float expValue = MathUtil.calcRatio(0U, currentExp + restExp, currentExp);
        // At max level the gauge is forced full, whatever ratio was computed above.
        if (playData.isMaxLevel) {
            expValue = 1.0f;
        }
        _expGauge.value = expValue;
        _expGauge.finish();

        // 次の昇格までの経験値.
        _restExpText.text = restExp.ToString();

        
        // バッグ内のアイテム所持数.
        _posessionCountInBagText.text = playData.itemsInBag.totalCount.ToString();

        // バッグ内のアイテム容量.
        _posessionCapacityInBagText.text = playData.bagCapacity.ToString();

        // バッグ内の所持アイテムのコスト数.
        _costText.text = playData.itemsInBag.totalCost.ToString();

        // 最大コスト数.
        _maxCostText.text = playData.maxCost.ToString();

        // 基本給料.
        _currentSalaryText.text = playData.baseSalary.toCommaSeparatedString();

        // もし召喚依頼を遂行したら基本給料がいくらになるか.
        _nextSalaryText.text = playData.nextSalary.toCommaSeparatedString();
    }

    /// <summary>
    /// Adds nothing to the base cleanup; the texts, image and gauge keep their last values until
    /// the next setup overwrites them.
    /// </summary>
    public override void clean () {
        base.clean();
    }

    /// <summary>
    /// こちらから任意で呼ぶ Awake です.
    /// アタッチされたオブジェクトが生成された際に,1度だけ呼ばれます.
    /// </summary>
    protected override void Awake() {
        base.Awake();

        // Each serialized reference is checked once here, because setup dereferences all of them
        // with no null checks and a missing inspector link would fail there.
        DebugUtil.assert(_nameText != null, "_nameText is null.");
        DebugUtil.assert(_playerImage != null, "_playerImage is null.");
        DebugUtil.assert(_playerSprites != null, "_playerSprites is null.");
        DebugUtil.assert(_gradeText != null, "_gradeText is null.");
        DebugUtil.assert(_expGauge != null, "_expGauge is null.");
        DebugUtil.assert(_restExpText != null, "_restExpText is null.");
        DebugUtil.assert(_posessionCountInBagText != null, "_posessionCountInBagText is null.");
        DebugUtil.assert(_posessionCapacityInBagText != null, "_posessionCapacityInBagText is null.");
        DebugUtil.assert(_costText != null, "_costText is null.");
        DebugUtil.assert(_maxCostText != null, "_maxCostText is null.");
        DebugUtil.assert(_currentSalaryText != null, "_currentSalaryText is null.");
        DebugUtil.assert(_nextSalaryText != null, "_nextSalaryText is null.");
    }
}
