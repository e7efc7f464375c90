/*
 * Lists starting item amounts: each row names an item by key and gives how many go in the bag and
 * in the box. Indexes.setup matches header texts exactly, with no slash splitting. setup reads Key
 * directly and reads the two counts through tryGetUint.
 */
using System;
using UnityEngine;

public class ItemPresetMasterData : AbstractMasterData<ItemPresetMasterData.Indexes> {

    // ------------------------------------------------
    // define
    // ------------------------------------------------
    public class Indexes : AbstractMasterDataIndexes {
        public int key = -1;
        public int countInBag = -1;
        public int countInBox = -1;

        public override void setup(string[] header) {
            for (int i = 0; i < header.Length; i++) {
                string text = header[i];
                // The comparison is exact, so a suffixed header such as "Key/xx" falls into the
                // warning branch and is ignored.
                if (text == "Key") {
                    this.key = i;
                } else if (text == "CountInBag") {
                    this.countInBag = i;
                } else if (text == "CountInBox") {
                    this.countInBox = i;
                } else {
                    DebugUtil.warning("Ignored Index: " + header[i]);
                }
            }
        }
    }

    // ------------------------------------------------
    // property
    // ------------------------------------------------
    public string key = string.Empty;
    public uint countInBag;
    public uint countInBox;
    public ItemMasterData item {
        get {
            // Looked up through ItemFactory on each access and not cached, so it reflects the item
            // data loaded at that time.
            return ItemFactory.getMasterData(key);
        }
    }

    // ------------------------------------------------
    // AbstractMasterData
    // ------------------------------------------------
    public override void setup(Indexes indexes, string[] values) {
        DebugUtil.assert(indexes.key >= 0, "index is not found.");
        this.key = values[indexes.key];
        tryGetUint(values, indexes.countInBag, ref this.countInBag);
        tryGetUint(values, indexes.countInBox, ref this.countInBox);
    }
}
