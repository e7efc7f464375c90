/*
 * Wraps a quest master record together with encounter, treasure and round lists, which the class
 * creates empty and exposes as live lists. The status properties check the player's completed
 * quests on every read: appeared, completed and available. The random draws pick an encounter
 * enemy or a treasure item by weight through MathUtil.nextTrialByWeight. They return null when the
 * list is empty, when the chosen index is out of range, or when the chosen entry has no data. The
 * boss is the enemy of the last round.
 */
using System.Collections.Generic;

/**
 * クエストのマスターデータとプレイに使うインスタンス用データのクラス.
 */
public class QuestData
{
	//-------------------------------------------------------------------
	// インスタンス変数.
	//-------------------------------------------------------------------
	private QuestMasterData _master;
	/// <summary>
	/// Nothing in this class fills these lists; callers add to them through the properties.
	/// </summary>
	private List<QuestEncounterMasterData> _encounters = new List<QuestEncounterMasterData>();
	private List<QuestTreasureMasterData> _treasures = new List<QuestTreasureMasterData>();
	private List<QuestRoundData> _rounds = new List<QuestRoundData>();


	//-------------------------------------------------------------------
	// 関数.
	//-------------------------------------------------------------------
	/**
	 * クエストデータを一通り設定する.
	 */
	public QuestData(QuestMasterData data)
	{
		this._master = data;
	}


	//-------------------------------------------------------------------
	// プロパティ.
	//-------------------------------------------------------------------
	/** マスターデータ. */
	public QuestMasterData master
	{
		get { return this._master; }
	}
	
	/** ダンジョンデータ. */
	public DungeonData dungeon
	{
		get
		{
			// ダンジョン情報を探して、合ったら返す.
			DungeonData result = null;
			// Looked up again on every access; a key that is not in DataManager gives null.
			if(DataManager.instance.dungeons.TryGetValue(this.master.dungeonKey, out result))
			{
				return result;
			}
			return null;
		}
	}
	
	/** クエストの種別. */
	public QuestType type { get { return this._master.type; } }
	
	/** オープニング. */
	public bool isOpening { get { return this.type == QuestType.Opening; } }
	
	/** チュートリアル. */
	public bool isTutorial { get { return this.type == QuestType.Tutorial; } }

	/** キー. */
	public string key { get { return this._master.key; } }
	
	/** 名前. */
	public string name { get { return this._master.name; } }

	/** 出現OKかどうか. */
	public bool appeared
	{
		// Checked in order: no trigger key gives true, a cleared quest gives true, and otherwise
		// the trigger quest must be cleared.
		get
		{
			// トリガーキーが設定されていないなら、達成しているかどうか不問.
			if(string.IsNullOrEmpty(this._master.triggerKey)) { return true; }

			// クリア済みなら出現OK.
			if(this.completed) { return true; }
			
			// 過去に達成したクエストリストにキーがあるかどうか.
			return DataManager.instance.playData.completedQuests.Contains(this._master.triggerKey);
		}
	}

	/** クリア済みかどうか. */
	public bool completed
	{
		get { return DataManager.instance.playData.completedQuests.Contains(this._master.key); }
	}

	/** 挑戦可能かどうか.
	 * オープニングは不可、チュートリアルはクリア前のみ.
	 */
	public bool available
	{
		get
		{
			if(this.isOpening) { return false; }
			// A normal quest is always available, a tutorial only until it is cleared, and the
			// opening never.
			return !this.isTutorial || !this.completed;
		}
	}

	/** ランク. */
	public uint rank { get { return this._master.rank; } }

	/** 報酬金額. */
	public uint money { get { return this._master.money; } }

	/** ダンジョンBGM. */
	public BGMType bgm { get { return this._master.bgm; } }

	/** バトル時の背景画像リソースキー名. */
	public string background { get { return this._master.background; } }

	/** バトル時の前景画像リソースキー名. */
	public string foreground { get { return this._master.foreground; } }

	/** エンカウント情報リスト. */
	public List<QuestEncounterMasterData> encounters { get { return this._encounters; } }

	/** トレジャー情報リスト. */
	public List<QuestTreasureMasterData> treasures { get { return this._treasures; } }

	/** ラウンド情報リスト. */
	public List<QuestRoundData> rounds { get { return this._rounds; } }
	
	/**
	 * 最終ラウンドのデータ.
	 */
	public QuestRoundData finalRound
	{
		// Null when no rounds have been added.
		get { return (this._rounds.Count <= 0)? null : this._rounds[this._rounds.Count-1]; }
	}
	
	/**
	 * ボス敵のデータ.
	 */
	public EnemyBattleCharacterData boss
	{
		// QuestRoundData.enemy is the first form of a round's chain, and it can be null when its
		// enemy key was not found.
		get { return (this._rounds.Count <= 0)? null : this.finalRound.enemy; }
	}

	/** このクエストの総ラウンド数. */
	public uint steps { get { return (uint)this._rounds.Count; } }


	/**
	 * 次にエンカウントする敵データを取得する.
	 * 設定されていない場合は念のため、nullを返す.
	 */
	public EnemyBattleCharacterData nextRandomEnemy()
	{
		// エンカウント情報が無いなら何もしない.
		if(this._encounters.Count == 0) { return null; }

		//-------------------------------------------------------------------
		// 試行確率をリスト化して、抽選処理.
		//-------------------------------------------------------------------
		// 作る
		float[] trials = new float[this._encounters.Count];
		for(int i=0; i<this._encounters.Count; ++i)
		{
			// Weights are copied in list order, so the drawn index maps straight back to its
			// encounter.
			trials[i] = this._encounters[i].weight;
		}

		// 抽選
		int resultIndex = MathUtil.nextTrialByWeight(trials);
		// Any index outside the list gives null.
		if(resultIndex < 0 || resultIndex >= this._encounters.Count) { return null; }

		// インデックスが合っていれば、その敵マスターデータを返す.
		//-------------------------------------------------------------------
		QuestEncounterMasterData trial = this._encounters[resultIndex];

		// 敵データを返す
		EnemyBattleCharacterData resultData = trial.enemyBattleData;
		if(resultData != null) { return resultData; }

		return null;
	}
	
	
	/**
	 * 次に入手する道具データを取得する.
	 * 設定されていない場合は念のため、nullを返す.
	 */
	public ItemData nextRandomItem()
	{
		// 入手物の情報が無いなら何もしない.
		if(this._treasures.Count == 0) { return null; }

		//-------------------------------------------------------------------
		// 試行確率をリスト化して、抽選処理.
		//-------------------------------------------------------------------
		// 作る
		float[] trials = new float[this._treasures.Count];
		for(int i=0; i<this._treasures.Count; ++i)
		{
			trials[i] = this._treasures[i].weight;
		}

		// 抽選
		int resultIndex = MathUtil.nextTrialByWeight(trials);
		if(resultIndex < 0 || resultIndex >= this._treasures.Count) { return null; }

		// インデックスが合っていれば、そのアイテムマスターデータを返す.
		//-------------------------------------------------------------------
		QuestTreasureMasterData trial = this._treasures[resultIndex];

		// 道具データを返す
		ItemMasterData resultData = trial.item;
		// Each draw builds a new ItemData from the master item.
		if(resultData != null) { return new ItemData(resultData, true); }

		return null;
	}


	/**
	 * バトル前後のメッセージチェック.
	 */
	public bool checkEvents()
	{
		// Returns true as soon as any round has a pre-battle or post-battle event that resolves in
		// DataManager.
		foreach(QuestRoundData round in this._rounds)
		{
			if(round.preEvent != null) { return true; }
			if(round.postEvent != null) { return true; }
		}
		return false;
	}
}
