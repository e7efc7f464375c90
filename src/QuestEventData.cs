/*
 * Groups the quest event master records that share one key, in the order they were added.
 * QuestRoundData looks these groups up by key for its pre-battle and post-battle events. The key
 * is fixed at construction, while events exposes the live list, so additions through add or
 * through the list are both visible.
 */
using System.Collections;
using System.Collections.Generic;

/**
 * クエストイベントデータ.
 */
public class QuestEventData
{
	//-------------------------------------------------------------------
	// インスタンス変数.
	//-------------------------------------------------------------------
	private string _key = string.Empty;
	private List<QuestEventMasterData> _events = new List<QuestEventMasterData>();
	
	//-------------------------------------------------------------------
	// プロパティ.
	//-------------------------------------------------------------------
	/** キー. */
	public string key { get { return this._key; } }

	/** イベントリスト. */
	public IList<QuestEventMasterData> events
	{
		get { return this._events; }
	}
	
	
	//-------------------------------------------------------------------
	// メソッド.
	//-------------------------------------------------------------------
	/**
	 * コンストラクタ.
	 */
	public QuestEventData(string key)
	{
		this._key = key;
	}

	/**
	 * イベントを追加.
	 */
	public void add(QuestEventMasterData data)
	{
		// Duplicates are kept, and order is preserved.
		this._events.Add(data);
	}
	
	/**
	 * クリア.
	 */
	public void clear()
	{
		this._events.Clear();
	}
}
