/*
 * Maps one product-group row to its key and quest key, after Indexes.setup has recorded which
 * header column holds each.
 */
using System;
using UnityEngine;

public class ProductGroupMasterData : AbstractMasterData<ProductGroupMasterData.Indexes> {
	public class Indexes : AbstractMasterDataIndexes {
		public int key = -1;
		public int questKey = -1;
		public override void setup(string[] header) {
			for(int i = 0; i < header.Length; ++i) {
				switch(header[i]) {
				case "Key": key = i; break;
				case "QuestKey": questKey = i; break;
				default: DebugUtil.warning("Ignored Index: " + header[i]); break;
				}
			}
		}
	}
	
	public string key = string.Empty;
	public string questKey = string.Empty;
	
	public override void setup(Indexes indexes, string[] values) {
		// Key is read by direct index, not through a tryGet helper, so its column is treated as
		// required.
		DebugUtil.assert(0 <= indexes.key, "index is not found.");
		key = values[indexes.key];
		tryGetText(values, indexes.questKey, ref questKey);
	}
}
