/*
 * Keeps Unity objects in a dictionary keyed by name, stored in a ScriptableObject. Unity
 * serializes only the _references list. After deserialization, OnAfterDeserialize copies each
 * non-null reference into _table under its name and then empties the list, so at run time the
 * dictionary holds all the data. OnBeforeSerialize writes nothing back, so entries added later
 * through Add or the indexer never reach the serialized list. The remaining members pass their
 * calls straight to the dictionary.
 */
using System.Collections;
using System.Collections.Generic;

/**
 * 参照テーブルの抽象クラス.
 */
[System.Serializable]
public abstract partial class AbstractReferenceTable<T, Reference> : UnityEngine.ScriptableObject, UnityEngine.ISerializationCallbackReceiver
	where T : UnityEngine.Object where Reference : AbstractReference<T>, new()
{
	//-------------------------------------------------------------------
	// インスタンス変数.
	//-------------------------------------------------------------------
	/** シリアライズ用の参照リスト. */
	[UnityEngine.SerializeField]
	private List<Reference> _references = new List<Reference>();


	/** データテーブル. */
	private Dictionary<string, T> _table = new Dictionary<string, T>();
	
	
	//-------------------------------------------------------------------
	// プロパティ.
	//-------------------------------------------------------------------
	/** キー一覧.  */
	public ICollection<string> Keys { get { return this._table.Keys; } }
	
	/** 値一覧.  */
	public ICollection<T> Values { get { return this._table.Values; } }

    /** データ数.  */
    public int Count { get { return this._table.Count; } }

    /** データをセット/取得.  */
    public T this[string key]
    {
        // Reading a missing key throws KeyNotFoundException; writing adds the key or replaces its
        // value, where Add would throw instead.
        get { return this._table[key];  }
        set { this._table[key] = value; }
    }

	/** テーブルを取得. */
	public Dictionary<string, T> table
	{
		// Returns the live dictionary itself, so any edit made through it changes this table.
		get { return this._table; }
	}
	
	
	//-------------------------------------------------------------------
	// メソッド.
	//-------------------------------------------------------------------
	/**
	 * シリアライズ前の処理.
	 */
	public void OnBeforeSerialize()
	{
	}

	/**
	 * デシリアライズ後の処理.
	 */
	public void OnAfterDeserialize()
	{
		// The table is emptied first, so running deserialization again keeps no entries from the
		// earlier data.
		this._table.Clear();
		foreach(Reference reference in this._references)
		{
			if(reference != null)
			{
                // A null name makes the dictionary throw ArgumentNullException here.
                this._table[reference.name] = reference.obj;
			}
		}

		// リフレッシュ.
		this.refresh();
	}
	
	/**
	 * リフレッシュ.
	 */
	public void refresh()
	{
		// リストはいらなくなるとインクリメンタルサーチ時におかしくなったのでクリア.
		this._references.Clear();
	}

    /**
     * データ追加.
     */
    public void Add( string key, T value )
    {
        // Throws ArgumentException when the key is already present.
        this._table.Add( key, value );
    }

	/**
	* キーが含まれているかどうか. 
	*/
    public bool ContainsKey( string key )
    {
        return this._table.ContainsKey( key );
    }

	/**
	* データ削除. 
	*/
    public bool Remove( string key )
    {
        return this._table.Remove( key );
    }

	/**
	* データ取得. 
	*/
    public bool TryGetValue( string key, out T value )
    {
        return this._table.TryGetValue( key, out value );
    }

	/**
	* 全データ削除. 
	*/
	public void Clear()
	{
		this._table.Clear();
	}

	/**
	* 名前で比較.
	*/
	private static int compareByName(Reference l, Reference r)
	{
		// string.Compare is culture-sensitive and sorts a null name before any other name.
		return string.Compare(l.name, r.name);
	}
}
