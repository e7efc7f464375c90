/*
 * Reads one quest treasure row that pairs an item key with a weight. The Key and ItemKey columns
 * are asserted and read directly; Weight is optional and starts at 1.
 */
using System;
using UnityEngine;
using System.Security.Cryptography;

public class QuestTreasureMasterData : AbstractMasterData<QuestTreasureMasterData.Indexes> {
	public class Indexes : AbstractMasterDataIndexes {
		public int key = -1;
		public int itemKey = -1;
		public int weight = -1;
		public override void setup(string[] header) {
			for(int i = 0; i < header.Length; ++i) {
				switch(header[i]) {
				case "Key": key = i; break;
				case "ItemKey": itemKey = i; break;
				case "Weight": weight = i; break;
				default: DebugUtil.warning("Ignored Index: " + header[i]); break;
				}
			}
		}
	}
	
	public string key = string.Empty;
	public string itemKey = string.Empty;
	public uint weight = 1;
	
	/// <summary>
	/// Resolved from itemKey through ItemFactory.getMasterData each time it is read.
	/// </summary>
	public ItemMasterData item { get { return ItemFactory.getMasterData(itemKey); } }
	
	public override void setup(Indexes indexes, string[] values) {
		DebugUtil.assert(0 <= indexes.key, "index is not found.");
		DebugUtil.assert(0 <= indexes.itemKey, "index is not found.");
		key = values[indexes.key];
		itemKey = values[indexes.itemKey];
		tryGetUint(values, indexes.weight, ref weight);
	}
}
