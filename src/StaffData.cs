/*
 * Groups credit entries. Type, title and duration come from the first master record passed to the
 * constructor, and that record also becomes the first entry. Records appended later by add keep
 * their order but leave the group's type, title and duration unchanged.
 */
using System.Collections.Generic;

/**
 * クレジットデータクラス.
 */
public class StaffData
{
	//-------------------------------------------------------------------
	// インスタンス変数.
	//-------------------------------------------------------------------
	private StaffType _type;
	private float _duration;
	private string _title = string.Empty;
	private LinkedList<StaffMasterData> _staffs = new LinkedList<StaffMasterData>();


	//-------------------------------------------------------------------
	// 関数.
	//-------------------------------------------------------------------
	/**
	 * コンストラクタ.
	 */
	public StaffData(StaffMasterData data)
	{
		this._type = data.type;
		this._title = data.title;
		this._duration = data.duration;
		// The constructor's record is the first entry in the list.
		this.add(data);
	}


	//-------------------------------------------------------------------
	// プロパティ.
	//-------------------------------------------------------------------
	/** タイプ. */
	public StaffType type { get { return this._type; } }

	/** タイトル. */
	public string title { get { return this._title; } }

	/** 時間. */
	public float duration { get { return this._duration; } }
	
	/** スタッフリスト. */
	public LinkedList<StaffMasterData> staffs { get { return this._staffs; } }

	
	//-------------------------------------------------------------------
	// メソッド.
	//-------------------------------------------------------------------
	/** スタッフを追加. */
	public void add(StaffMasterData data)
	{
		// Appended to the end, so entries stay in the order they were added.
		this._staffs.AddLast(data);
	}
}
