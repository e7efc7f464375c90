/**
 * 参照の抽象クラス.
 */
[System.Serializable]
public abstract class AbstractReference<T> where T : UnityEngine.Object
{
	//-------------------------------------------------------------------
	// インスタンス変数.
	//-------------------------------------------------------------------
	/** オブジェクト. */
	[UnityEngine.SerializeField]
	private T _obj = null;

	/** キー. */
	[UnityEngine.SerializeField]
	private string _name = string.Empty;


	//-------------------------------------------------------------------
	// プロパティ.
	//-------------------------------------------------------------------
	/** 名前. */
	public string name
	{
		// This name is the dictionary key when AbstractReferenceTable rebuilds its table after
		// deserialization; if several references share a name, the last one in the list wins.
		get { return this._name; }
		set { this._name = value; }
	}
	
	/** オブジェクト. */
	public T obj
	{
		// The referenced asset may be null, and a null is still stored in the table under this
		// reference's name.
		get { return this._obj; }
		set { this._obj = value; }
	}
}
