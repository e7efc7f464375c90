/// <summary>
/// クエストの戦闘一覧ダイアログ.
/// </summary>
public class QuestBattleDetailDialog : AbstractCommonSimpleDialog {
  //============================================================
  // プロパティ.
  //============================================================
  /// <summary>クエスト.</summary>
  public QuestData data {
    get { return _data; }
  }


  //============================================================
  // メソッド.
  //============================================================
  /// <summary>
  /// 情報を設定する.
  /// </summary>
  public void setup(QuestData data) {
    // setup adds rows without clearing the scroll view, so a second call appends after the first
    // list.
    _data = data;

    // This set holds the master keys already listed, so each enemy appears once as a normal entry.
    var addedEnemyKeys = new System.Collections.Generic.HashSet<string>();
    foreach (QuestEncounterMasterData encounter in data.encounters) {
      EnemyBattleCharacterData enemyData = encounter.enemyBattleData;
      if (enemyData == null || addedEnemyKeys.Contains(enemyData.master.key)) {
        continue;
      }
      // Encounter enemies are shown as their own final form and are never marked as boss.
      _scrollView.addData(new QuestBattleDetailCell.Data(enemyData, enemyData));
      addedEnemyKeys.Add(enemyData.master.key);
    }

    // The round equal to finalRound is the boss. It is added even when the same enemy is already
    // listed, so one enemy can show twice: once as a normal row and once as the boss.
    QuestRoundData finalRoundData = _data.finalRound;
    foreach (QuestRoundData round in _data.rounds) {
      EnemyBattleCharacterData enemyData = round.enemy;
      EnemyBattleCharacterData finalFormData = round.finalForm;
      // Rounds missing either form are skipped.
      if (enemyData == null || finalFormData == null) {
        continue;
      }

      bool isBoss = (round == finalRoundData);
      if (isBoss || !addedEnemyKeys.Contains(enemyData.master.key)) {
        _scrollView.addData(new QuestBattleDetailCell.Data(enemyData, finalFormData, isBoss));
        addedEnemyKeys.Add(enemyData.master.key);
      }
    }
  }


  //============================================================
  // MonoBehaviour
  //============================================================
  // Awake.
  protected override void Awake() {
    // Initializer代わり.
    base.Awake();

    DebugUtil.assert(_scrollView != null, "_scrollView is null.");
  }

  // Start.
  protected override void Start() {
    base.Start();
    frame.title.text = locale.information.getTextOrEmpty("quest_battle_detail_title");
  }


  //============================================================
  // Serializable
  //============================================================
  // スクロールビュー.
  [UnityEngine.SerializeField]
  private QuestBattleDetailScrollView _scrollView;


  //============================================================
  // 変数.
  //============================================================
  // クエスト
  private QuestData _data;
}
