/*
 * Holds one help entry read from a sheet. Indexes.setup records each header's column number, and
 * setup then copies key, title, sprite, text and an overflow flag out of a value row through those
 * numbers. Key is the only required column and is indexed directly; the rest go through the
 * base-class helpers.
 */
using UnityEngine;

public class HelpMasterData : AbstractMasterData<HelpMasterData.Indexes>
{
    //------------------------------------------------
    // define
    //------------------------------------------------
    public class Indexes : AbstractMasterDataIndexes
    {

        public int key = -1;
        public int title = -1;
        public int titleLocalized = -1;
        public int sprite = -1;
        public int text = -1;
        public int textLocalized = -1;
        public int overflow = -1;
        
        //------------------------------------------------
        // setup
        //------------------------------------------------
        
        public override void setup(string[] header) {
            for(int i=0; i<header.Length; ++i) {
                string[] keys = header[i].Split('/');
                string key = keys[0];
                // The text after a slash is handed to assignLocalizedIndex for Title and Text and
                // is ignored for the other keys.
                string parameter = (keys.Length <= 1) ? null : keys[1];

                switch (key) {
                    case "Key":
                        this.key = i;
                        break;
                    case "Title":
                        assignLocalizedIndex(parameter, i, ref this.title, ref this.titleLocalized);
                        break;
                    case "Sprite":
                      this.sprite = i;
                        break;
                    case "Text":
                      assignLocalizedIndex(parameter, i, ref this.text, ref this.textLocalized);
                        break;
                    case "Overflow":
                      this.overflow = i;
                        break;

                    default:
                    DebugUtil.warning("Ignored Index: " + header[i]);
                        break;
                }
            }                        
        }   
    }
    
    //------------------------------------------------
    // property
    //------------------------------------------------
    public string key = string.Empty;
    public string title = string.Empty;
    public string sprite = string.Empty;
    public string text = string.Empty;
    /// <summary>
    /// Stays false unless tryGetBool sets it from an Overflow column.
    /// </summary>
    public bool overflow;
    
    //------------------------------------------------
    // AbstractMasterData
    //------------------------------------------------
    public override void setup(Indexes indexes, string[] values) {
        DebugUtil.assert(indexes.key >= 0, "index is not found.");
        
        // Copied as it stands, with no trimming, so lookups must match the sheet's exact spelling.
        this.key = values[indexes.key];
        
        tryGetLocalizedText(values, indexes.title, indexes.titleLocalized, ref this.title, "-");    
        tryGetText(values, indexes.sprite, ref this.sprite);    
        tryGetLocalizedText(values, indexes.text, indexes.textLocalized, ref this.text, "-");    
        // Literal backslash-n pairs become newlines and the result is trimmed, so "  Hi\nthere  "
        // ends as "Hi", a line break, then "there". The title is neither converted nor trimmed.
        this.text = this.text.Replace(@"\n", "\n").Trim();
        tryGetBool(values, indexes.overflow, ref this.overflow);
    }
}
