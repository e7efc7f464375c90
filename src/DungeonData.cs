/*
 * Wraps a DungeonMasterData, passes its fields through, and owns the list of quests that belong to
 * the dungeon. appeared and completed are worked out on every read by scanning that list. Only
 * quests that are both appeared and available count.
 */
using System.Collections.Generic;

/**
 * ダンジョンのマスターデータと、そこに属するクエストのクラス.
 */
public class DungeonData
{
	//-------------------------------------------------------------------
	// インスタンス変数.
	//-------------------------------------------------------------------
	private DungeonMasterData _master;
	/// <summary>
	/// Starts empty. The list is exposed directly and filled from outside.
	/// </summary>
	private List<QuestData> _quests = new List<QuestData>();


	//-------------------------------------------------------------------
	// 関数.
	//-------------------------------------------------------------------
	public DungeonData(DungeonMasterData data)
	{
		this._master = data;
	}


	//-------------------------------------------------------------------
	// プロパティ.
	//-------------------------------------------------------------------
	/** マスターデータ. */
	public DungeonMasterData master { get { return this._master; } }

	/** 種別. */
	public DungeonType type { get { return this._master.type; } }

	/** 名前. */
	public string name { get { return this._master.name; } }

	/** 背景画像リソースキー名. */
	public string background { get { return this._master.background; } }

	/** 前景画像リソースキー名. */
	public string foreground { get { return this._master.foreground; } }

	/** クエストリスト（DataManagerが追加する）. */
	public List<QuestData> quests { get { return this._quests; } }

	/** 出現OKかどうか（選べるクエストが1つでもある）. */
	public bool appeared
	{
		get
		{
			foreach(QuestData quest in this._quests)
			{
				// Stops at the first selectable quest, so an empty list gives false.
				if(quest.appeared && quest.available) { return true; }
			}
			return false;
		}
	}

	/** 選べるクエストを全てクリア済みかどうか. */
	public bool completed
	{
		get
		{
			foreach(QuestData quest in this._quests)
			{
				// Quests that have not appeared or are not available are skipped, so an empty
				// list, or one with nothing selectable, counts as completed.
				if(quest.appeared && quest.available && !quest.completed) { return false; }
			}
			return true;
		}
	}
}
