/**
 * 鑑定一覧の1件分のデータ.
 */
public class IdentificationData : ISelectableData
{
	//-------------------------------------------------------------------
	// インスタンス変数.
	//-------------------------------------------------------------------
	private UnidentifiedItemLocalData _unidentifiedItem;
	/// <summary>
	/// Where the unidentified item is held; it is only stored and returned here.
	/// </summary>
	private ItemRepository _repository;
	/// <summary>
	/// Starts unselected; list cells read and write it through ISelectableData.
	/// </summary>
	private bool _selected = false;


	//-------------------------------------------------------------------
	// 関数.
	//-------------------------------------------------------------------
	public IdentificationData(UnidentifiedItemLocalData unidentifiedItem, ItemRepository repository)
	{
		// Not checked for null; content and price dereference the item's master on every read.
		this._unidentifiedItem = unidentifiedItem;
		// Stored as given, with no check against where the item actually is.
		this._repository = repository;
	}


	//-------------------------------------------------------------------
	// プロパティ.
	//-------------------------------------------------------------------
	/** 未識別アイテム. */
	public UnidentifiedItemLocalData unidentifiedItem { get { return this._unidentifiedItem; } }

	/** 所持場所. */
	public ItemRepository repository { get { return this._repository; } }

	/** 中身のマスターデータ. */
	public ItemMasterData content { get { return this._unidentifiedItem.master; } }

	/** 鑑定料. */
	public uint price { get { return this.content.identificationPrice; } }

	/** 選択中かどうか. */
	public bool selected
	{
		// A plain flag with no effect on the item itself.
		get { return this._selected; }
		set { this._selected = value; }
	}
}
