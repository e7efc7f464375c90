/*
 * Groups tutorial quest event master records under one timing value, in the order they were added.
 * The timing is fixed at construction. events exposes the live list, so additions through add or
 * through the list are both visible, and clear empties it while keeping the timing.
 */
using System.Collections;
using System.Collections.Generic;

/**
 * チュートリアルクエストのイベントデータ.
 */
public class TutorialQuestEventData
{
	//-------------------------------------------------------------------
	// インスタンス変数.
	//-------------------------------------------------------------------
	private TutorialQuestEventTiming _timing;
	private List<TutorialQuestEventMasterData> _events = new List<TutorialQuestEventMasterData>();


	//-------------------------------------------------------------------
	// プロパティ.
	//-------------------------------------------------------------------
	/** タイミング. */
	public TutorialQuestEventTiming timing { get { return this._timing; } }

	/** イベントリスト. */
	public IList<TutorialQuestEventMasterData> events { get { return this._events; } }
	
	
	//-------------------------------------------------------------------
	// メソッド.
	//-------------------------------------------------------------------
	/**
	 * コンストラクタ.
	 */
	public TutorialQuestEventData(TutorialQuestEventTiming timing)
	{
		this._timing = timing;
	}

	/**
	 * イベントを追加.
	 */
	public void add(TutorialQuestEventMasterData data)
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
