/*
 * Reads one product row: Indexes.setup finds the ItemKey, Price and GroupKey columns, then setup
 * copies each row's cells, with ItemKey required and the others optional.
 */
using System;
using UnityEngine;
using System.Security.Cryptography;

public class ProductMasterData : AbstractMasterData<ProductMasterData.Indexes> {
	public class Indexes : AbstractMasterDataIndexes {
		public int itemKey = -1;
		public int price = -1;
		public int groupKey = -1;
		public override void setup(string[] header) {
			for(int i = 0; i < header.Length; ++i) {
				switch(header[i]) {
				case "ItemKey": itemKey = i; break;
				case "Price": price = i; break;
				case "GroupKey": groupKey = i; break;
				default: DebugUtil.warning("Ignored Index: " + header[i]); break;
				}
			}
		}
	}
	
	public uint id = 0;
	public string itemKey = string.Empty;
	public uint price = 0;
	public string groupKey = string.Empty;
	
	/// <summary>
	/// Looked up through ItemFactory.getMasterData from itemKey on every read; the result is not
	/// stored on this object.
	/// </summary>
	public ItemMasterData item { get { return ItemFactory.getMasterData(itemKey); } }
	
	public override void setup(Indexes indexes, string[] values) {
		DebugUtil.assert(0 <= indexes.itemKey, "index is not found.");
		itemKey = values[indexes.itemKey];
		tryGetUint(values, indexes.price, ref price);
		tryGetText(values, indexes.groupKey, ref groupKey);
	}
}
