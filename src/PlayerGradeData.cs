/*
 * Holds grade master records and maps a player level to a grade. refresh sorts the list by the
 * master data's own ordering. getGrades walks the list in that stored order: the last record whose
 * level the player has reached becomes current, and the record after it becomes next. A level
 * below the first record still uses the first record as current. The grade name comes from
 * current. The base salary interpolates between current's initial and final salary along its
 * curve, by where the level lies between current's level and one below next's level.
 */
using System.Collections.Generic;

/**
 * プレイヤー称号情報.
 */
public class PlayerGradeData
{
	//-------------------------------------------------------------------
	// 構造体.
	//-------------------------------------------------------------------
	/**
	 * 現在と次のマスターデータ.
	 */
	private class Grades
	{
		//-------------------------------------------------------------------
		// 変数.
		//-------------------------------------------------------------------
		/** 現在の称号マスターデータ. */
		public PlayerGradeMasterData current = null;

		/** 次の称号マスターデータ. */
		public PlayerGradeMasterData next = null;
	}

	
	//-------------------------------------------------------------------
	// インスタンス変数.
	//-------------------------------------------------------------------
	private List<PlayerGradeMasterData> _grades = new List<PlayerGradeMasterData>();

	
	//-------------------------------------------------------------------
	// メソッド.
	//-------------------------------------------------------------------
	/**
	 * コンストラクタ.
	 */
	public PlayerGradeData()
	{}
	
	
	/**
	 * 称号データを追加.
	 */
	public void add(PlayerGradeMasterData data)
	{
		this._grades.Add(data);
	}
	
	/**
	 * 称号データをソート.
	 */
	public void refresh()
	{
		// getGrades walks the list in stored order, so this must run after the records are added.
		this._grades.Sort();
	}
	
	/**
	 * リセット.
	 */
	public void clear()
	{
		this._grades.Clear();
	}
	
	/**
	 * 称号名を取得.
	 */
	public string getName(uint level)
	{
		// 現在のマスターデータ/次のマスターデータ.
		Grades grades = this.getGrades(level);
		// Null only when no records are loaded; otherwise the first pass always sets current.
		if(grades == null) { return string.Empty; }

		// 称号名を返す.
		return grades.current.name;
	}
	
	/**
	 * レベル表記を取得.
	 */
	public string getLevelText(uint level)
	{
		// レベルの表記を取得.
		string title = DataManager.instance.locale.system.getText("level");
		// Without a localized prefix, the level is shown as a bare number.
		if(title != null) { return title + level.ToString(); }
		return level.ToString();
	}
	
	/**
	 * レベル称号名を取得.
	 */
	public string getNameWithLevel(uint level)
	{
		return this.getLevelText(level) + " " + this.getName(level);
	}

	/**
	 * レベルに応じた基本給を取得.
	 */
	public uint getBaseSalary(uint level)
	{
		// 現在のマスターデータ/次のマスターデータ.
		Grades grades = this.getGrades(level);
		if(grades == null) { return 0; }

		// 下記の数式によって算出する.
		PlayerGradeMasterData current = grades.current;
		PlayerGradeMasterData next = grades.next;
		uint levelMin = 1;
		// A level threshold of 0 is treated as 1. For example, grades at 10 and 20 give a range of
		// 10 to 19 for current grade 10.
		if(current.level > 0) { levelMin = current.level; }
		uint levelMax = Definitions.maxLevel;
		// With no next grade, the range runs up to Definitions.maxLevel.
		if(next != null && next.level > 0) { levelMax = next.level-1; }
		float levelRatio = 0.0f;
		// A range of a single level or an empty range leaves the ratio at 0 and avoids calcRatio.
		if(levelMin < levelMax)
		{
			levelRatio = MathUtil.calcRatio(levelMin, levelMax, level);
		}

		// 指定の最低金額、最高金額、カーブを基に、レベルに応じた金額を求める.
		return CurveUtil.curve(current.salaryInitial, current.salaryFinal, levelRatio, current.salaryCurve);
	}
	
	
	//-------------------------------------------------------------------
	// 内部メソッド.
	//-------------------------------------------------------------------
	private Grades getGrades(uint level)
	{
		// データが１つもないなら取得しない.
		if(this._grades.Count == 0) { return null; }

		// インデックスを検索.
		PlayerGradeMasterData currentData = null;
		PlayerGradeMasterData nextData = null;
		// With levels 1, 10, 20 and level 12, current becomes 10 and then 20 is taken as next.
		// With level 25, current is 20 and next stays null.
		foreach(PlayerGradeMasterData data in this._grades)
		{
			// 見つかっていたら、今回の称号を次の称号にして終了.
			if(nextData != null)
			{
				nextData = data;
				break;
			}

			// 入力したレベルにより、現在と次に分ける.
			if(level < data.level)
			{
				// 現在が見つかっているなら、今回の称号を次の称号にして終了.
				if(currentData != null)
				{
					nextData = data;
					break;
				}

				// 現在のマスターデータを決定.
				currentData = data;
			}
			else
			{
				// 現在のマスターデータを決定.
				currentData = data;
			}
		}
		
		// 見つかったデータを返す.
		Grades grades = new Grades();
		grades.current = currentData;
		grades.next = nextData;
		return grades;
	}
}
