/*
 * Builds a pay statement. QuestBonusData pairs a quest rank and a completion count with a unit
 * price, which is read from the system master data once, when the object is constructed.
 * PayStatementData always creates one bonus with zero count for each rank from 1 to maxQuestRank.
 * When asked to apply the current play data, it copies the player's level, grade name and base
 * salary, computes three deductions from that base salary, and copies the completed-quest count
 * for each rank. It then resets the player's counts to zero, so a second statement built the same
 * way starts from zero counts. All totals are computed again on every read.
 */
using System.Collections.Generic;

/**
 * クエストボーナスデータ.
 */
public class QuestBonusData
{
	//-------------------------------------------------------------------
	// インスタンス変数.
	//-------------------------------------------------------------------
	private uint _rank = 0;
	private uint _unitPrice = 0;
	private uint _count = 0;


	//-------------------------------------------------------------------
	// メソッド.
	//-------------------------------------------------------------------
	/**
	 * コンストラクタ.
	 */
	public QuestBonusData(uint rank, uint count = 0)
	{
		// 初期化.
		this._rank = rank;
		// The unit price is set only here, so changing rank later through the setter leaves
		// unitPrice and totalPrice on the old rank's price.
		this._count = count;

		// ランク報酬額の取得.
		this._unitPrice = DataManager.instance.system.getRankBonus(this._rank);
	}

	
	//-------------------------------------------------------------------
	// プロパティ.
	//-------------------------------------------------------------------
	/** ランク. */
	public uint rank
	{
		get { return this._rank; }
		set { this._rank = value; }
	}

	/** 回数. */
	public uint count
	{
		get { return this._count; }
		// totalPrice multiplies this count by the unit price; for example, 3 quests at 200 each
		// give 600.
		set { this._count = value; }
	}

	/** 単価. */
	public uint unitPrice { get { return this._unitPrice; } }

	/** 合計. */
	public uint totalPrice { get { return this.unitPrice * this._count; } }
}

/**
 * 給与明細データ.
 */
public class PayStatementData
{
	//-------------------------------------------------------------------
	// インスタンス変数.
	//-------------------------------------------------------------------
	private long _timestamp = 0;
	private uint _level = 1;
	private string _gradeName = string.Empty;
	private uint _baseSalary = 0;
	private uint _deduction1 = 0;
	private uint _deduction2 = 0;
	private uint _deduction3 = 0;
	private Dictionary<uint, QuestBonusData> _questBonuses = new Dictionary<uint, QuestBonusData>();


	//-------------------------------------------------------------------
	// メソッド.
	//-------------------------------------------------------------------
	/**
	 * コンストラクタ.
	 */
	public PayStatementData(bool applyCurrentPlayData = false)
	{
		// ボーナスは空を作っておく.
		for(uint i=1; i<=Definitions.maxQuestRank; ++i)
		{
			// Keys run from 1 to maxQuestRank, which is why the copy below uses rank i+1 for array
			// slot i.
			this._questBonuses[i] = new QuestBonusData(i, 0);
		}

		// プレイヤーの明細データを適用するか.
		if(!applyCurrentPlayData) { return; }

		// 進行データを取得.
		PlayData playData = DataManager.instance.playData;

		// 各データを取得.
		this._timestamp = TimeUtil.getNowTimestamp();
		this._level = playData.level;
		this._gradeName = playData.gradeName;
		this._baseSalary = playData.baseSalary;
		// getDeduction reads _baseSalary, so the deductions must be computed after the line above
		// sets it.
		this._deduction1 = this.getDeduction(1);
		this._deduction2 = this.getDeduction(2);
		this._deduction3 = this.getDeduction(3);

		// クエストをランク毎にコピー.
		uint[] questCounts = playData.completedQuestCounts;
		for(uint i=0; i<Definitions.maxQuestRank; ++i)
		{
			// Stops early when the player's array holds fewer ranks than maxQuestRank; those ranks
			// keep a count of 0.
			if(i >= questCounts.Length) { break; }

			// Slot 0 of the player's counts holds rank 1, slot 1 holds rank 2, and so on.
			uint rank = (i+1);
			QuestBonusData bonus = null;
			if(this._questBonuses.TryGetValue(rank, out bonus))
			{
				bonus.count = questCounts[i];
			}
		}

		// プレイヤーデータを初期化.
		playData.completedQuestCounts.fill<uint>(0);
	}

	
	//-------------------------------------------------------------------
	// プロパティ.
	//-------------------------------------------------------------------
	/** 明細日時. */
	public System.DateTime dateTime { get { return TimeUtil.toDateTime(this._timestamp); } }

	/** タイムスタンプ. */
	public long timestamp
	{
		get { return this._timestamp; }
		set { this._timestamp = value; }
	}

	/** レベル. */
	public uint level
	{
		get { return this._level; }
		set { this._level = value; }
	}
	
	/** 称号名. */
	public string gradeName
	{
		get { return this._gradeName; }
		set { this._gradeName = value; }
	}

	/** 基本給. */
	public uint baseSalary
	{
		get { return this._baseSalary; }
		set { this._baseSalary = value; }
	}
	
	/** ランク毎のクエストボーナス. */
	public Dictionary<uint, QuestBonusData> questBonuses
	{
		get { return this._questBonuses; }
	}

	/** ランク毎のクエストボーナスの合計額. */
	public uint totalQuestBonus
	{
		get
		{
			uint result = 0;
			foreach(QuestBonusData bonus in this._questBonuses.Values)
			{
				// Adds the totals of all ranks, including ranks with a count of 0, which
				// contribute nothing.
				result += bonus.totalPrice;
			}
			return result;
		}
	}

	/** 控除1. */
	public uint deduction1
	{
		get { return this._deduction1; }
	}

	/** 控除2. */
	public uint deduction2
	{
		get { return this._deduction2; }
	}
	
	/** 控除3. */
	public uint deduction3
	{
		get { return this._deduction3; }
	}

	/** 支給合計. */
	public uint totalPayment
	{
		get { return this._baseSalary + this.totalQuestBonus; }
	}

	/** 控除合計. */
	public uint totalDeduction
	{
		get { return this._deduction1 + this._deduction2 + this._deduction3; }
	}

	/** 差引合計. */
	public uint totalIncome
	{
		get
		{
			// Returns 0 instead of a negative or wrapped value; for example, a payment of 1000
			// against deductions of 1200 gives 0.
			if(this.totalPayment <= this.totalDeduction) { return 0; }
			return this.totalPayment - this.totalDeduction;
		}
	}


	/**
	 * 控除額を算出.
	 */
	private uint getDeduction(uint index)
	{
		SystemMasterData systemMaster = DataManager.instance.system;
		// The system master supplies the rate for this deduction index, which is applied to the
		// current _baseSalary.
		return MathUtil.multiplyByPercentage(this._baseSalary, systemMaster.getDeduction(index));
	}
}
