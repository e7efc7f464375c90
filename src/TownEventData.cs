/*
 * Holds one town conversation group: its group master record and at most one conversation record
 * for each character. available returns true when there is no group record; otherwise it requires
 * the group's quest to be among the player's completed quests, checked on every read. add keeps
 * the first record for a character and returns false for later ones. get returns null for a
 * character that has no record.
 */
using System.Collections.Generic;

/**
 * マスターデータと実行時データ管理クラス.
 */
public class TownEventData
{
	//-------------------------------------------------------------------
	// インスタンス変数.
	//-------------------------------------------------------------------
	private TownEventGroupMasterData _group;
	private Dictionary<EventCharacterType, TownEventMasterData> _masters = new Dictionary<EventCharacterType, TownEventMasterData>();
	
	//-------------------------------------------------------------------
	// プロパティ.
	//-------------------------------------------------------------------
	/**
	 * 会話一覧.
	 */
	public Dictionary<EventCharacterType, TownEventMasterData> master
	{
		get { return this._masters; }
	}
	
	/**
	 * 会話群のマスターデータ.
	 */
	public TownEventGroupMasterData group
	{
		get { return this._group; }
	}
	
	/**
	 * 会話が出現可能かどうか.
	 */
	public bool available
	{
		get
		{
			// グループマスターデータに無い場合は、出現OK.
			if(this._group == null) { return true; }
			
			// グループのクエストをクリア済みか.
			PlayData playData = DataManager.instance.playData;
			// Read again from the play data on every access.
			return playData.completedQuests.Contains(this._group.questKey);
		}
	}
	
	
	//-------------------------------------------------------------------
	// メソッド.
	//-------------------------------------------------------------------
	/**
	 * コンストラクタ.
	 */
	public TownEventData(TownEventGroupMasterData group)
	{
		this._group = group;
	}
	
	
	/**
	 * 会話データを追加.
	 */
	public bool add(TownEventMasterData data)
	{
		// The first record for a character wins; a later duplicate is rejected and false is
		// returned.
		if(!this._masters.ContainsKey(data.character))
		{
			this._masters[data.character] = data;
			return true;
		}
		
		return false;
	}
	
	/**
	 * 会話データを取得.
	 */
	public TownEventMasterData get(EventCharacterType type)
	{
		// 会話データを取得.
		TownEventMasterData result = null;
		// Returns null when the character has no record instead of throwing.
		if(this._masters.TryGetValue(type, out result)) { return result; }
		
		// 設定されていなかった場合はnull.
		return null;
	}
}
