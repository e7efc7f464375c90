/*
 * Groups tutorial town event master records under one timing value, in the order they were added.
 * The timing is fixed at construction. events exposes the live list, so additions through add or
 * through the list are both visible, and clear empties it while keeping the timing.
 */
using System.Collections;
using System.Collections.Generic;

/**
 * チュートリアルタウンのイベントデータ.
 */
public class TutorialTownEventData
{
	//-------------------------------------------------------------------
	// インスタンス変数.
	//-------------------------------------------------------------------
	private TutorialTownEventTiming _timing;
	private List<TutorialTownEventMasterData> _events = new List<TutorialTownEventMasterData>();
	
	
	//-------------------------------------------------------------------
	// プロパティ.
	//-------------------------------------------------------------------
	/** タイミング. */
	public TutorialTownEventTiming timing { get { return this._timing; } }
	
	/** イベントリスト. */
	public IList<TutorialTownEventMasterData> events {	get { return this._events; } }
	
	
	//-------------------------------------------------------------------
	// メソッド.
	//-------------------------------------------------------------------
	/**
	 * コンストラクタ.
	 */
	public TutorialTownEventData(TutorialTownEventTiming timing)
	{
		this._timing = timing;
	}
	
	/**
	 * イベントを追加.
	 */
	public void add(TutorialTownEventMasterData data)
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
