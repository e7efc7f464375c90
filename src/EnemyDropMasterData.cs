/*
 * Holds an enemy's drop table: a key plus up to four item slots, each with an item key, a drop
 * probability and an unidentified probability. Indexes.setup maps numbered header names such as
 * DropItemKey1 to column indexes in the matching DropItemIndexes slot, and the row setup turns
 * each slot into a DropItem or null through getDropItem. Only the Key column is required; any slot
 * may be missing from the header or empty in a row.
 */
using System;
using UnityEngine;

public class EnemyDropMasterData : AbstractMasterData<EnemyDropMasterData.Indexes>
{
    //--------------------------------------------------------------------------
    // Indexes
    //--------------------------------------------------------------------------

    public class Indexes : AbstractMasterDataIndexes
    {
        //----------------------------------------------------------------------
        // Interfaces
        //----------------------------------------------------------------------

        public override void setup(string[] header)
        {
            int count = header.Length;

            for (int i = 0; i < count; ++i)
            {
                var value = header[i];

                // Names are matched whole, with no '/' split, and the digit in each name is
                // one-based, so DropItemKey1 fills dropItems[0] and DropItemKey4 fills
                // dropItems[3].
                switch (value)
                {
                    case "Key":
                        key = i;
                        break;
                    case "DropItemKey1":
                        dropItems[0].dropItemKey = i;
                        break;
                    case "DropProbability1":
                        dropItems[0].dropProbability = i;
                        break;
                    case "UnidentifiedProbability1":
                        dropItems[0].unidentifiedProbability = i;
                        break;
                    case "DropItemKey2":
                        dropItems[1].dropItemKey = i;
                        break;
                    case "DropProbability2":
                        dropItems[1].dropProbability = i;
                        break;
                    case "UnidentifiedProbability2":
                        dropItems[1].unidentifiedProbability = i;
                        break;
                    case "DropItemKey3":
                        dropItems[2].dropItemKey = i;
                        break;
                    case "DropProbability3":
                        dropItems[2].dropProbability = i;
                        break;
                    case "UnidentifiedProbability3":
                        dropItems[2].unidentifiedProbability = i;
                        break;
                    case "DropItemKey4":
                        dropItems[3].dropItemKey = i;
                        break;
                    case "DropProbability4":
                        dropItems[3].dropProbability = i;
                        break;
                    case "UnidentifiedProbability4":
                        dropItems[3].unidentifiedProbability = i;
                        break;
                    default:
                        // A fifth slot such as DropItemKey5 has no case here and only logs a
                        // warning, since the arrays hold dropCount entries.
                        DebugUtil.warning("Ignored Index: " + header[i]);
                        break;
                }
            }
        }

        //----------------------------------------------------------------------
        // Fields
        //----------------------------------------------------------------------

        public int key = -1;
        /// <summary>
        /// One column-index group per drop slot, sized by dropCount.
        /// </summary>
        public DropItemIndexes[] dropItems = new DropItemIndexes[dropCount].fillNew();
    }

    //--------------------------------------------------------------------------
    // DropItemIndexes
    //--------------------------------------------------------------------------

    public class DropItemIndexes
    {
        //----------------------------------------------------------------------
        // Fields
        //----------------------------------------------------------------------

        public int dropItemKey = -1;
        public int dropProbability = -1;
        public int unidentifiedProbability = -1;
    }

    //--------------------------------------------------------------------------
    // DropItem
    //--------------------------------------------------------------------------

    public class DropItem
    {
        /// <summary>
        /// A parsed slot; getDropItem creates one only when the row's item key cell is non-empty.
        /// </summary>
        public string dropItemKey = string.Empty;
        public uint dropProbability = 0;
        public uint unidentifiedProbability = 0;
    }

    //--------------------------------------------------------------------------
    // Static
    //--------------------------------------------------------------------------

    private const uint dropCount = 4;

    //--------------------------------------------------------------------------
    // Fields
    //--------------------------------------------------------------------------

    public string key = string.Empty;
    /// <summary>
    /// Slot i holds the DropItem for header digit i + 1, or null when that slot has no item key
    /// column or an empty key cell.
    /// </summary>
    public DropItem[] dropItems = new DropItem[dropCount].fill(null);

    //--------------------------------------------------------------------------
    // Interfaces
    //--------------------------------------------------------------------------

    public override void setup(Indexes indexes, string[] values)
    {
        DebugUtil.assert(indexes.key >= 0, "index is not found.");

        key = values[indexes.key];

        // Every slot is reassigned on each setup call, so a slot filled by an earlier row becomes
        // null if this row leaves it empty.
        for (uint i = 0; i < dropCount; ++i)
        {
            dropItems[i] = getDropItem(indexes.dropItems[i], values);
        }
    }

    //--------------------------------------------------------------------------
    // Private methods
    //--------------------------------------------------------------------------

    private DropItem getDropItem(DropItemIndexes indexes, string[] values)
    {
        // Returns null for a slot whose DropItemKey column is missing from the header, so callers
        // see the same null as for an empty cell.
        if (indexes.dropItemKey < 0)
        {
            return null;
        }

        var itemKey = values[indexes.dropItemKey];

        // An empty or null key cell also means no drop; a row whose DropItemKey3 cell is blank
        // gives dropItems[2] = null even when its probabilities are filled.
        if (string.IsNullOrEmpty(itemKey))
        {
            return null;
        }

        var dropItem = new DropItem();
        
        dropItem.dropItemKey = itemKey;
        // The probability columns are optional per slot and go by ref straight into the new item's
        // fields, whose initial value is 0.
        tryGetUint(values, indexes.dropProbability, ref dropItem.dropProbability);
        tryGetUint(values, indexes.unidentifiedProbability, ref dropItem.unidentifiedProbability);

        return dropItem;
    }
}
