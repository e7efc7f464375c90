/*
 * Maps one master-data table whose rows pair a key with a linked key. Indexes.setup reads the
 * header row once to record which column holds each field, and the row setup then copies those two
 * cells from every data row, so the header must be processed before any row is.
 */
using System;
using UnityEngine;

public class DungeonLinkMasterData : AbstractMasterData<DungeonLinkMasterData.Indexes>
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

                // Header names are compared whole, with no '/' suffix split, so a column titled
                // "Key/en" falls to the warning branch; a repeated name keeps the index of its
                // last column.
                switch (value)
                {
                    case "Key":
                        key = i;
                        break;
                    case "LinkedKey":
                        linkedKey = i;
                        break;
                    default:
                        DebugUtil.warning("Ignored Index: " + header[i]);
                        break;
                }
            }
        }

        //----------------------------------------------------------------------
        // Fields
        //----------------------------------------------------------------------

        public int key = -1;
        public int linkedKey = -1;
    }

    //--------------------------------------------------------------------------
    // Fields
    //--------------------------------------------------------------------------

    public string key = string.Empty;
    public string linkedKey = string.Empty;

    //--------------------------------------------------------------------------
    // Interfaces
    //--------------------------------------------------------------------------

    public override void setup(Indexes indexes, string[] values)
    {
        // Both columns are required, since an index left at -1 would make values[-1] throw; the
        // asserts report a missing header column first.
        DebugUtil.assert(indexes.key >= 0, "index is not found.");
        DebugUtil.assert(indexes.linkedKey >= 0, "index is not found.");

        key = values[indexes.key];
        linkedKey = values[indexes.linkedKey];
    }
}
