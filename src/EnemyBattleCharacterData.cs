/*
 * Turns an enemy master record plus a level into battle stats. Name, sprites, element, counts and
 * action patterns are read straight from the master. hp, powers, exp and money are recomputed on
 * every read through CurveUtil.curve, using levelRatio, which MathUtil.calcRatio derives from the
 * level and the master's min and max level. Drop items are built lazily from the master's drop
 * table. nextForm and isSpecialBoss are plain fields that are set after construction.
 */
using System.Collections.Generic;

/**
 * 敵のバトル用データ.
 * マスターデータの初期値と最終値の間を、レベルに応じてカーブで補間する.
 */
public class EnemyBattleCharacterData : IEnemyBattleCharacterData
{
	//-------------------------------------------------------------------
	// ドロップアイテム.
	//-------------------------------------------------------------------
	private class DropItemData : IDropItemData
	{
		/// <summary>
		/// The drop-table row that this wrapper exposes as IDropItemData.
		/// </summary>
		private EnemyDropMasterData.DropItem _data;

		public DropItemData(EnemyDropMasterData.DropItem data)
		{
			this._data = data;
		}

		public uint probability { get { return this._data.dropProbability; } }
		public uint unidentifiedProbability { get { return this._data.unidentifiedProbability; } }
		/// <summary>
		/// Resolved through ItemFactory by key on every access; nothing is cached.
		/// </summary>
		public ItemMasterData item { get { return ItemFactory.getMasterData(this._data.dropItemKey); } }
	}


	//-------------------------------------------------------------------
	// インスタンス変数.
	//-------------------------------------------------------------------
	private EnemyMasterData _master;
	private uint _level;
	/// <summary>
	/// Stays null unless a caller sets it, meaning there is no further form.
	/// </summary>
	private IEnemyBattleCharacterData _nextForm = null;
	private bool _isSpecialBoss = false;


	//-------------------------------------------------------------------
	// 関数.
	//-------------------------------------------------------------------
	public EnemyBattleCharacterData(EnemyMasterData master, uint level)
	{
		this._master = master;
		this._level = level;
	}


	//-------------------------------------------------------------------
	// プロパティ.
	//-------------------------------------------------------------------
	/** マスターデータ. */
	public EnemyMasterData master { get { return this._master; } }

	/** レベルの比率（最小レベルで0、最大レベルで1）. */
	private float levelRatio { get { return MathUtil.calcRatio(this._master.minLevel, this._master.maxLevel, this._level); } }

	/// <summary>
	/// Each curve property calls levelRatio again, so every read repeats the ratio and curve
	/// calculation.
	/// </summary>
	public uint hp { get { return CurveUtil.curve(this._master.hpInitial, this._master.hpFinal, this.levelRatio, this._master.hpCurve); } }
	public string name { get { return this._master.name; } }
	public string sprite { get { return this._master.sprite; } }
	public string thumbnail { get { return this._master.thumbnail; } }
	public ElementType element { get { return this._master.element; } }
	public bool isHuman { get { return this._master.isHuman; } }
	public uint level { get { return this._level; } }
	public uint minCount { get { return this._master.minCount; } }
	public uint maxCount { get { return this._master.maxCount; } }
	/// <summary>
	/// minPower and maxPower share powerCurve, but each has its own initial and final values.
	/// </summary>
	public uint minPower { get { return CurveUtil.curve(this._master.minPowerInitial, this._master.minPowerFinal, this.levelRatio, this._master.powerCurve); } }
	public uint maxPower { get { return CurveUtil.curve(this._master.maxPowerInitial, this._master.maxPowerFinal, this.levelRatio, this._master.powerCurve); } }
	public uint exp { get { return CurveUtil.curve(this._master.expInitial, this._master.expFinal, this.levelRatio, this._master.expCurve); } }
	public uint money { get { return CurveUtil.curve(this._master.moneyInitial, this._master.moneyFinal, this.levelRatio, this._master.moneyCurve); } }
	public IEnumerable<EnemyMasterData.EnemyActionPattern> actionPatterns { get { return this._master.actionPatterns; } }

	/** ドロップアイテムリスト（空き枠は除く）. */
	public IEnumerable<IDropItemData> dropItems
	{
		get
		{
			EnemyDropMasterData drop = this._master.drop;
			// A master with no drop table yields an empty sequence, not null.
			if(drop == null) { yield break; }

			foreach(EnemyDropMasterData.DropItem item in drop.dropItems)
			{
				// Empty slots are skipped. Each enumeration creates new wrapper objects, so the
				// table is read again every time.
				if(item != null) { yield return new DropItemData(item); }
			}
		}
	}

	/** 次フォーム（なければnull）. */
	public IEnemyBattleCharacterData nextForm
	{
		get { return this._nextForm; }
		set { this._nextForm = value; }
	}

	/** 特別ボスか. */
	public bool isSpecialBoss
	{
		get { return this._isSpecialBoss; }
		set { this._isSpecialBoss = value; }
	}
}
