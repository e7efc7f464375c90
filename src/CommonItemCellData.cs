/// <summary>
/// 共通アイテムセルのデータ.
/// </summary>
public class CommonItemCellData {
	//=========================================================================
	// 変数
	//=========================================================================
	private ItemData _itemData;

	/// <summary>
	/// アイコンの背景を決める所有場所.
	/// </summary>
	private ItemRepository _repository;

	//=========================================================================
	// コンストラクタ
	//=========================================================================
	/// <summary>
	/// 識別済みのアイテム.
	/// </summary>
	public CommonItemCellData(ItemMasterData master) {
		// The second ItemData argument is the identified flag: true here, false in the
		// unidentified constructor.
		this._itemData = new ItemData(master, true);
		// Identified data has no holding place, so Unassigned is used.
		this._repository = ItemRepository.Unassigned;
	}

	/// <summary>
	/// 未識別のアイテム.
	/// </summary>
	public CommonItemCellData(UnidentifiedItemLocalData item, ItemRepository repository) {
		// Only the master of the unidentified local data is kept, and a null item throws here.
		this._itemData = new ItemData(item.master, false);
		// The caller picks the repository. BattleItemCell passes Bag.
		this._repository = repository;
	}

	//=========================================================================
	// プロパティ
	//=========================================================================
	public ItemData itemData {
		get { return this._itemData; }
	}

	public ItemRepository repository {
		get { return this._repository; }
	}
}
