/*
 * Dialog that shows a quest before departure and starts the dungeon scene. setup fills the texts,
 * marks which element types appear among encounter and round enemies, and spawns one OrbIcon per
 * element found except None, plus a separate icon for the boss's element. Departure, from the
 * button or from the OK action wired in Awake, plays a sound and queues the dungeon scene with the
 * stored dungeon and quest unless a scene is already queued. The battle detail button opens a
 * child dialog for the same quest.
 */
using UnityEngine;
using UnityEngine.UI;

// クエスト出発ダイアログ.
public class QuestDepartureDialog : AbstractCommonSimpleDialog
{
	//================================================================
	// ユーザ公開フィールド.
	//================================================================
	// ダンジョンデータを取得する.
	public DungeonData dungeon { get { return _dungeon; } }

	//! クエストデータを取得する.
	public QuestData quest
	{
		get { return _quest; }
	}


	//================================================================
	// ユーザ非公開フィールド.
	//================================================================
	[SerializeField] private Text _nameText;         // クエスト表示テキスト.
	[SerializeField] private Text _rankText;         // ランク表示テキスト.
	[SerializeField] private Text _moneyText;        // 報酬表示テキスト.
	[SerializeField] private Text _roundText;        // ラウンド数表示テキスト.
	[SerializeField] private OrbIcon _orbIconPrefab; // 属性アイコン用プレハブ.

	[SerializeField] private Transform _enemyElementsRoot; // 属性アイコンを配置する親.
	[SerializeField] private Transform _bossElementRoot;   // 属性アイコンを配置する親.

	[SerializeField] private Text _bossLevelText;    // ボスレベル表示テキスト.

	DungeonData _dungeon;
	QuestData _quest;


	//================================================================
	// ボタン処理(インターフェイス).
	//================================================================
	// 出撃.
	public void onClickDeparture()
	{
		// While a scene change is pending, further taps do nothing, so only one dungeon scene is
		// queued.
		if (SingletonGameObject<GameSceneManager>.instance.hasNextScene)
		{
			return;
		}

		// SE.
		SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Decide, 1.0f);

		// 遷移.
		var nextParam = new DungeonScene.Param(_dungeon, _quest);
		// After queuing, raycasts on this dialog are blocked so its buttons stop receiving taps.
		SingletonGameObject<GameSceneManager>.instance.addNextScene(GameSceneManager.DungeonScene, nextParam, false);
		// 1フレーム無効に.
		canvasGroup.blocksRaycasts = false;
	}

	// 戦闘詳細.
	public void onClickBattleDetail()
	{
		// The lambda builds the detail dialog for the current quest and returns it to openDialog.
		openDialog(() =>
		{
			SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Decide, 1.0f);

			var dialog = uiRoot.createDialog<QuestBattleDetailDialog>(ResourcePath.Dialog.QuestBattleDetailDialog);
			dialog.setup(_quest);
			return dialog;
		});
	}


	//================================================================
	// ユーザ非公開関数.
	//================================================================
	public void setup(DungeonData dungeon, QuestData quest)
	{
		// setup has to run before departure, which reads _dungeon and _quest; a null quest throws
		// on the name text below.
		_dungeon = dungeon;
		_quest = quest;

		// クエスト名
		_nameText.text = _quest.name;

		// ランク.
		_rankText.text = _quest.rank.ToString();

		// 報酬金額
		_moneyText.text = _quest.money.toCommaSeparatedString();

		// ラウンド数.
		_roundText.text = _quest.rounds.Count.ToString();

		// 出てくる敵の属性集計.
		var enemyElements = new bool[System.Enum.GetValues(typeof(ElementType)).Length].fill(false);

		// 出てくる敵の属性.
		foreach (var encounter in _quest.encounters)
		{
			var enemy = encounter.enemy;
			if (enemy == null)
			{
				continue;
			}
			else
			{
				// Indexing by (int)element relies on ElementType values running from 0 up to the
				// number of values minus one.
				enemyElements[(int)enemy.element] = true;
			}
		}

		// 出てくる敵の属性.
		foreach (var round in _quest.rounds)
		{
			var enemy = round.enemy;
			if (enemy == null)
			{
				continue;
			}
			else
			{
				// Round enemies set the same flags, so an element found in both lists still gives
				// one icon.
				enemyElements[(int)enemy.element] = true;
			}
		}

		// 属性アイコンの生成.
		foreach (ElementType type in System.Enum.GetValues(typeof(ElementType)))
		{
			// None is skipped here even when an enemy with no element set its flag.
			if (type == ElementType.None)
			{
				// なし属性は表示しない.
				continue;
			}

			if (!enemyElements[(int)type])
			{
				// 出現しない属性.
				continue;
			}

			var icon = GameObject.Instantiate<OrbIcon>(_orbIconPrefab);
			// Passing false keeps the prefab's local layout under the new parent instead of its
			// world position.
			icon.transform.SetParent(_enemyElementsRoot, false);
			icon.type = type;
		}

		// ボス.
		if (_quest.boss != null)
		{
			// 属性.
			if (_quest.boss.element != ElementType.None)
			{
				// The boss icon goes under its own root and only for a real element; the boss does
				// not set the enemy flags above.
				var icon = GameObject.Instantiate<OrbIcon>(_orbIconPrefab);
				icon.transform.SetParent(_bossElementRoot, false);
				icon.type = _quest.boss.element;
			}

			// ボスのレベル.
			_bossLevelText.text = _quest.boss.level.ToString();
		}
		else
		{
			// ボスのレベル.
			_bossLevelText.text = string.Empty;
		}
	}

	protected override void Awake()
	{
		base.Awake();

		DebugUtil.assert(_nameText != null, "_nameText is null.");
		DebugUtil.assert(_rankText != null, "_rankText is null.");
		DebugUtil.assert(_moneyText != null, "_moneyText is null.");
		DebugUtil.assert(_roundText != null, "_roundText is null.");
		DebugUtil.assert(_orbIconPrefab != null, "_orbIconPrefab is null.");
		DebugUtil.assert(_enemyElementsRoot != null, "_enemyElementsRoot is null.");
		DebugUtil.assert(_bossElementRoot != null, "_bossElementRoot is null.");
		DebugUtil.assert(_bossLevelText != null, "_bossLevelText is null.");
		// OK runs the same departure as the button; the false returned is handled by the base
		// dialog.
		actionOnOk += () =>
			{
				onClickDeparture();
				return false;
			};
	}

	protected override void Start()
	{
		base.Start();

		frame.title.text = locale.information.getTextOrEmpty("quest_departure_title");
	}
}
