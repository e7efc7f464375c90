/**
 * クエストラウンドデータ.
 */
public class QuestRoundData
{
	//-------------------------------------------------------------------
	// インスタンス変数.
	//-------------------------------------------------------------------
	private QuestRoundMasterData _master;
	/// <summary>
	/// _master is the round's first stage, and _finalMaster is the last stage joined by combine.
	/// </summary>
	private QuestRoundMasterData _finalMaster;
	/// <summary>
	/// _enemy is the head of the chain of forms and _finalForm its tail; both are null when no
	/// enemy was found.
	/// </summary>
	private EnemyBattleCharacterData _enemy;
	private EnemyBattleCharacterData _finalForm;


	//-------------------------------------------------------------------
	// 関数.
	//-------------------------------------------------------------------
	/**
	 * ラウンドデータを一通り設定する.
	 */
	public QuestRoundData(QuestRoundMasterData data)
	{
		// ラウンドデータを初期設定.
		this._finalMaster = this._master = data;
		// Both pairs start out equal, so a round that is never combined has one form.
		this._finalForm = this._enemy = this.createEnemyData(data);
	}


	//-------------------------------------------------------------------
	// プロパティ.
	//-------------------------------------------------------------------
	/** マスターデータを取得. */
	public QuestRoundMasterData master
	{
		get { return this._master; }
	}
	
	/** 最終形態のマスターデータを取得. */
	public QuestRoundMasterData finalMaster
	{
		get { return this._finalMaster; }
	}

	/** 確率. */
	public uint probability { get { return this._master.probability; } }

	/** 敵データを取得. */
	public EnemyBattleCharacterData enemy
	{
		get { return this._enemy; }
	}
	
	/** 最終形態を取得. */
	public EnemyBattleCharacterData finalForm
	{
		get { return this._finalForm; }
	}

	/** ダンジョンBGM. */
	public BGMType bgm { get { return this._master.bgm; } }

	/** バトル前メッセージ. */
	public QuestEventData preEvent
	{
		get
		{
			// データを探す.
			QuestEventData result = null;
			// The pre-battle event comes from the first stage.
			if(DataManager.instance.events.TryGetValue(this.master.preEventKey, out result))
			{
				return result;
			}
			return null;
		}
	}

	/** バトル後メッセージ. */
	public QuestEventData postEvent
	{
		get
		{
			// データを探す.
			QuestEventData result = null;
			// The post-battle event comes from the last combined stage.
			if(DataManager.instance.events.TryGetValue(this.finalMaster.postEventKey, out result))
			{
				return result;
			}
			return null;
		}
	}
	
	
	//-------------------------------------------------------------------
	// メソッド.
	//-------------------------------------------------------------------
	/**
	 * ラウンドが連戦した先の敵状態を適用する.
	 */
	public void combine(QuestRoundMasterData data)
	{
		EnemyBattleCharacterData enemyData = this.createEnemyData(data);
		// When the enemy is not found, nothing changes, not even _finalMaster.
		if(enemyData != null)
		{
			this._finalMaster = data;
			// Links the forms into a chain starting at _enemy; each combine adds one form to the
			// end, or starts the chain when the first form's enemy was not found.
			if(this._finalForm == null) { this._enemy = enemyData; }
			else { this._finalForm.nextForm = enemyData; }
			this._finalForm = enemyData;
		}
	}
	
	/**
	 * 敵データを作成.
	 */
	private EnemyBattleCharacterData createEnemyData(QuestRoundMasterData data)
	{
		// 敵情報を探して、合ったら返す.
		EnemyMasterData enemy = null;
		if(DataManager.instance.enemies.TryGetValue(data.enemyKey, out enemy))
		{
			// The enemy is built at this stage's level, and the special-boss flag is copied from
			// the stage.
			EnemyBattleCharacterData result = new EnemyBattleCharacterData(enemy, data.level);
			result.isSpecialBoss = data.isSpecialBoss;
			return result;
		}
		return null;
	}
}
