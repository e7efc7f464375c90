/// <summary>
/// クエストの戦闘一覧のセル.
/// </summary>
public class QuestBattleDetailCell : AbstractDataCell<QuestBattleDetailCell.Data> {
  //============================================================
  // 定数
  //============================================================
  // 速い判定の戦闘回数.
  private const uint fast = 15u;
  // 遅い判定の戦闘回数.
  private const uint slow = 26u;


  //============================================================
  // Serializable.
  //============================================================
  // サムネイル.
  [UnityEngine.SerializeField]
  private UnityEngine.UI.Image _thumbnail;
  // 名前.
  [UnityEngine.SerializeField]
  private UnityEngine.UI.Text _nameText;
  // アイコンのPrefab.
  [UnityEngine.SerializeField]
  private OrbIcon _orbIconPrefab;
  // 属性の親.
  [UnityEngine.SerializeField]
  private UnityEngine.Transform _elementRoot;
  // レベル.
  [UnityEngine.SerializeField]
  private UnityEngine.UI.Text _levelText;
  // 戦闘回数.
  [UnityEngine.SerializeField]
  private UnityEngine.UI.Text _countText;
  // お金.
  [UnityEngine.SerializeField]
  private UnityEngine.UI.Text _moneyText;
  // ドロップアイテム.
  [UnityEngine.SerializeField]
  private UnityEngine.UI.Text[] _itemTexts = new UnityEngine.UI.Text[0];
  // ボス.
  [UnityEngine.SerializeField]
  private UnityEngine.Transform _bossIndicator;


  //============================================================
  // MonoBehaviour
  //============================================================
  // Awake.
  protected override void Awake() {
    base.Awake();

    // 検証
    DebugUtil.assert(_thumbnail != null, "_thumbnail is null.");
    DebugUtil.assert(_nameText != null, "_nameText is null.");
    DebugUtil.assert(_orbIconPrefab != null, "_orbIconPrefab is null.");
    DebugUtil.assert(_elementRoot != null, "_elementRoot is null.");
    DebugUtil.assert(_levelText != null, "_levelText is null.");
    DebugUtil.assert(_countText != null, "_countText is null.");
    DebugUtil.assert(_moneyText != null, "_moneyText is null.");
    DebugUtil.assert(_bossIndicator != null, "_bossIndicator is null.");
    foreach (UnityEngine.UI.Text itemText in _itemTexts) {
      DebugUtil.assert(itemText != null, "itemText is null.");
    }
  }


  //============================================================
  // 親メソッド
  //============================================================
  // 設定する.
  public override void setup(Data data) {
    base.setup(data);

    // 敵キャラ
    IEnemyBattleCharacterData enemyBattleData = data.enemy;

    // 名前
    _nameText.text = enemyBattleData.name;

    // レベル
    _levelText.text = enemyBattleData.level.ToString();

    { // 属性
      OrbIcon element;
      // The root is cleared on every setup, so a reused cell shows only this enemy's element.
      _elementRoot.destroyChildren();
      // No icon is created for ElementType.None, so the root stays empty.
      if (enemyBattleData.element != ElementType.None) {
        element = UnityEngine.Object.Instantiate(_orbIconPrefab);
        // Passing false to SetParent keeps the icon's local layout instead of its world position.
        element.transform.SetParent(_elementRoot, false);
        element.type = enemyBattleData.element;
      }
    }

    { // 戦闘回数
      // The average of minCount and maxCount is multiplied by 10 and rounded, so the thresholds
      // are in tenths. Counts of 1 and 2 give 15, which is fast. Counts of 2 and 3 give 25, which
      // is normal. Counts of 2 and 4 give 30, which is slow.
      uint averageCount = MathUtil.roundToUint((enemyBattleData.minCount + enemyBattleData.maxCount) * 10f * 0.5f);
      if (averageCount <= fast) {
        _countText.text = locale.information.getTextOrEmpty("quest_battle_detail_count_fast");
      } else if (averageCount >= slow) {
        _countText.text = locale.information.getTextOrEmpty("quest_battle_detail_count_slow");
      } else {
        _countText.text = locale.information.getTextOrEmpty("quest_battle_detail_count_normal");
      }
    }

    // サムネイル
    {
      string path = ResourcePath.getPath(ResourcePath.Reference.EnemyThumbnailsSpriteReference);
      SpriteReferenceTable table = SingletonGameObject<ResourceManager>.instance.load<SpriteReferenceTable>(path, true);
      UnityEngine.Sprite sprite = null;
      // An unknown thumbnail key hides the image and clears the sprite, so a reused cell never
      // shows the previous enemy's picture.
      if (table.TryGetValue(enemyBattleData.thumbnail, out sprite)) {
        _thumbnail.sprite = sprite;
        _thumbnail.enabled = true;
      } else {
        _thumbnail.sprite = null;
        _thumbnail.enabled = false;
      }
    }

    { // ドロップアイテム
      // Drop items and money come from finalForm, while the name, level, element, count and
      // thumbnail come from enemy.
      var dropItems = data.finalForm.dropItems;
      int i = 0;
      foreach (IDropItemData dropItem in dropItems) {
        // Drop items beyond the number of text slots are not shown.
        if (i >= _itemTexts.Length) {
          break;
        }
        ItemMasterData item = dropItem.item;
        _itemTexts[i].text = item.nameWithLevel;
        _itemTexts[i].enabled = true;
        ++i;
      }
      // Unused slots are cleared and disabled; used slots are enabled again above.
      for (; i < _itemTexts.Length; ++i) {
        _itemTexts[i].text = string.Empty;
        _itemTexts[i].enabled = false;
      }
    }

    _moneyText.text = data.finalForm.money.toCommaSeparatedString();

    // The boss marker follows the flag on the data, so a reused cell hides the marker for non-boss
    // rows.
    _bossIndicator.gameObject.SetActive(data.isBoss);
  }


  //============================================================
  // データ
  //============================================================
  /// <summary>
  /// データ.
  /// </summary>
  public class Data {
    #region プロパティ
    /// <summary>敵.</summary>
    public IEnemyBattleCharacterData enemy;
    /// <summary>最適化された敵.</summary>
    public IEnemyBattleCharacterData finalForm;
    /// <summary>ボスか.</summary>
    public bool isBoss;
    #endregion プロパティ

    // コンストラクタ.
    public Data(IEnemyBattleCharacterData enemy, IEnemyBattleCharacterData finalForm, bool isBoss = false) {
      // Both forms are required, because setup reads from each of them without a null check.
      DebugUtil.assert(enemy != null, "enemy is null.");
      DebugUtil.assert(finalForm != null, "finalForm is null.");

      this.enemy = enemy;
      this.finalForm = finalForm;
      this.isBoss = isBoss;
    }
  }
}
