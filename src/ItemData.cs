/**
 * アイテムのマスターデータと個数、識別状態をまとめたデータクラス.
 */
public class ItemData
{
	//-------------------------------------------------------------------
	// インスタンス変数.
	//-------------------------------------------------------------------
	private ItemMasterData _master;
	/// <summary>
	/// The two-argument constructor starts it at 1; it can be changed later through count.
	/// </summary>
	private uint _count;
	/// <summary>
	/// Fixed at construction.
	/// </summary>
	private bool _isIdentified;


	//-------------------------------------------------------------------
	// 関数.
	//-------------------------------------------------------------------
	/**
	 * 1個のアイテムデータ.
	 */
	public ItemData(ItemMasterData master, bool identified) : this(master, 1, identified)
	{
	}

	/**
	 * 個数指定のアイテムデータ.
	 */
	public ItemData(ItemMasterData master, uint count, bool identified)
	{
		// master is not checked for null; totalCost always dereferences it, and category does when
		// identified.
		this._master = master;
		this._count = count;
		this._isIdentified = identified;
	}


	//-------------------------------------------------------------------
	// プロパティ.
	//-------------------------------------------------------------------
	/** マスターデータ. */
	public ItemMasterData master { get { return this._master; } }

	/** 個数. */
	public uint count
	{
		get { return this._count; }
		// Not validated, so 0 is allowed and makes totalCost 0.
		set { this._count = value; }
	}

	/** 識別済みかどうか. */
	public bool isIdentified { get { return this._isIdentified; } }

	/** カテゴリー（未識別ならUnidentified）. */
	public ItemCategory category
	{
		// An unidentified item reports Unidentified whatever its master's category is, though
		// totalCost still uses the master's cost.
		get { return this._isIdentified ? this._master.category : ItemCategory.Unidentified; }
	}

	/** 個数分のコスト. */
	public uint totalCost { get { return this._master.cost * this._count; } }
}
