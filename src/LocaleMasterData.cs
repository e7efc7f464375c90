/*
 * Holds one localized string keyed by name. Indexes.setup records the Key column and the Text
 * column, passing any slash suffix on Text to assignLocalizedIndex, and setup reads a value row
 * through those column numbers. Key is required and copied as it stands.
 */
using System;
using UnityEngine;

public class LocaleMasterData : AbstractMasterData<LocaleMasterData.Indexes> {

    // ------------------------------------------------
    // define
    // ------------------------------------------------
    public class Indexes : AbstractMasterDataIndexes {
        public int key = -1;
        public int text = -1;
        public int textLocalized = -1;

        // ------------------------------------------------
        // setup
        // ------------------------------------------------

        public override void setup(string[] header) {
            for(int i=0; i<header.Length; ++i) {
                string[] keys = header[i].Split('/');
                string key = keys[0];
                string parameter = (keys.Length <= 1) ? null : keys[1];

                switch (key) {
                    case "Key":
                    this.key = i;
                        break;
                    case "Text":
                    // Every Text header, with or without a suffix, goes to the helper, which
                    // receives both text index fields by ref.
                    assignLocalizedIndex(parameter, i, ref this.text, ref this.textLocalized);
                        break;
                    default:
                    DebugUtil.warning("Ignored Index: " + header[i]);
                        break;
                }
            }
        }
    }

    // ------------------------------------------------
    // property
    // ------------------------------------------------
    public string key = string.Empty;
    public string text = string.Empty;

    // ------------------------------------------------
    // AbstractMasterData
    // ------------------------------------------------
    public override void setup(Indexes indexes, string[] values) {
        DebugUtil.assert(indexes.key >= 0, "index is not found.");

        // Rows are told apart only by this key, and nothing here checks it for blanks or
        // duplicates.
        this.key = values[indexes.key];
        tryGetLocalizedText(values, indexes.text, indexes.textLocalized, ref this.text, "-"); 
        // Converts backslash-n pairs to line breaks after the localized text is read, so "Yes\nNo"
        // becomes two lines.
        this.text = this.text.Replace(@"\n", "\n");
    }
}
