/*
 * Builds a dungeon record from one table row. Indexes.setup splits each header name at '/' to find
 * the column for each field and passes a suffix on for Name, and the row setup then reads cells by
 * those indexes. Key, Name and Background columns are required, while Type and Foreground may be
 * missing from the header.
 */
using System;
using UnityEngine;

public class DungeonMasterData : AbstractMasterData<DungeonMasterData.Indexes>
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
                // Only the text before the first '/' selects the field and the text after it
                // becomes the suffix: "Name/en" gives value "Name" and suffix "en", a plain "Type"
                // gives a null suffix, text after a second '/' is dropped, and "Key/x" still
                // matches Key.
                var values = header[i].Split('/');
                var value = values[0];
                var suffix = values.Length > 1 ? values[1] : null;

                switch (value)
                {
                    case "Key":
                        key = i;
                        break;
                    case "Name":
                        // Both name indexes are passed by ref so the helper can set either one
                        // from this header's suffix.
                        assignLocalizedIndex(suffix, i, ref name, ref nameLocalized);
                        break;
                    case "Type":
                        type = i;
                        break;
                    case "Background":
                        background = i;
                        break;
                    case "Foreground":
                        foreground = i;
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
        public int name = -1;
        public int nameLocalized = -1;
        public int type = -1;
        public int background = -1;
        public int foreground = -1;
    }

    //--------------------------------------------------------------------------
    // Fields
    //--------------------------------------------------------------------------

    public string key = string.Empty;
    public string name = string.Empty;
    public DungeonType type;
    public string background = string.Empty;
    public string foreground = string.Empty;

    //--------------------------------------------------------------------------
    // Interfaces
    //--------------------------------------------------------------------------

    public override void setup(Indexes indexes, string[] values)
    {
        DebugUtil.assert(indexes.key >= 0, "index is not found.");
        DebugUtil.assert(indexes.name >= 0, "index is not found.");
        DebugUtil.assert(indexes.background >= 0, "index is not found.");

        key = values[indexes.key];

        tryGetLocalizedText(values, indexes.name, indexes.nameLocalized, ref name, "-");

        // Without a Type column, type keeps the enum's default value instead of being parsed.
        if (indexes.type >= 0)
        {
            type = DungeonTypeUtil.parse(values[indexes.type]);
        }

        // Read directly because the assert above requires this column, unlike Foreground, which
        // goes through tryGetText and may be absent.
        background = values[indexes.background];

        tryGetText(values, indexes.foreground, ref foreground);
    }
}
