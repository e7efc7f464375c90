/// <summary>
/// 戦闘中の道具一覧の1件分のデータ.
/// かばんの所持データと, 戦闘で使う道具 (一度だけ作り, 装飾品の効果をこの道具が持ち続ける) の組.
/// </summary>
public class BattleItemData {
	//=========================================================================
	// 変数
	//=========================================================================
	private AbstractItemLocalData _item;
	/// <summary>
	/// Created once in the constructor and never recreated by its getter, so any state this
	/// instance holds lasts for the life of this row.
	/// </summary>
	private AbstractItem _battleItem;

	/// <summary>
	/// チュートリアルの制限で使えない時は false.
	/// </summary>
	private bool _available = true;

	//=========================================================================
	// コンストラクタ
	//=========================================================================
	public BattleItemData(AbstractItemLocalData item) {
		this._item = item;
		// Reads item.itemData without a check, so a null item throws here.
		this._battleItem = ItemFactory.createItem(item.itemData);
	}

	//=========================================================================
	// プロパティ
	//=========================================================================
	/// <summary>
	/// かばんの所持データ.
	/// </summary>
	public AbstractItemLocalData item {
		get { return this._item; }
	}

	/// <summary>
	/// 戦闘で使う道具.
	/// </summary>
	public AbstractItem battleItem {
		get { return this._battleItem; }
	}

	/// <summary>
	/// Only changed from outside. BattleItemCell reads it to allow or block taps on the row.
	/// </summary>
	public bool available {
		get { return this._available; }
		set { this._available = value; }
	}
}
