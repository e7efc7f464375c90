/**
 * 商品データクラス.
 */
public class ProductData
{
	//-------------------------------------------------------------------
	// インスタンス変数.
	//-------------------------------------------------------------------
	private ProductMasterData _master;


	//-------------------------------------------------------------------
	// 関数.
	//-------------------------------------------------------------------
	/**
	 * 商品データを一通り設定する.
	 */
	public ProductData(ProductMasterData data)
	{
		// Keeps the master record itself, and every property below reads through it on each
		// access.
		this._master = data;
	}


	//-------------------------------------------------------------------
	// プロパティ.
	//-------------------------------------------------------------------
	/** マスターデータをセット/取得. */
	public ProductMasterData master
	{
		get { return this._master; }
		// Replacing the master changes price, group and item together.
		set { this._master = value; }
	}

	/** 価格. */
	public uint price { get { return this._master.price; } }
	
	/** グループ. */
	public string group { get { return this._master.groupKey; } }
	
	/** アイテムマスターデータ. */
	public ItemMasterData item { get { return this._master.item; } }

	/** 販売中かどうか. */
	public bool sold
	{
		get
		{
			PlayData playData = DataManager.instance.playData;
			// Whether the product is on sale depends on its group in the current play data, read
			// again on every access, not on this product's own record.
			return playData.isAvailableProducts(this.group);
		}
	}
}
