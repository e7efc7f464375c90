/*
 * Maps a tabular master-data sheet onto event character records. Indexes.setup reads the header
 * row once and records which column holds each field, and the outer setup then reads one value row
 * through those column numbers. A column number of -1 marks a header that was not present. The
 * static get lookup serves callers at runtime: the player entry is built from the current play
 * data instead of the sheet, and other types come from the table held by DataManager, falling back
 * to a bare record.
 */
using UnityEngine;

public class EventCharacterMasterData : AbstractMasterData<EventCharacterMasterData.Indexes> {

    // ------------------------------------------------
    // define
    // ------------------------------------------------

    public class Indexes : AbstractMasterDataIndexes {

        // ------------------------------------------------
        // property
        // ------------------------------------------------

        public int type = -1;
        public int name = -1;
        public int nameLocalized = -1;
        public int alias = -1;
        public int aliasLocalized = -1;
        public int face = -1;
        public int sprite = -1;

        // ------------------------------------------------
        // setup
        // ------------------------------------------------

        public override void setup(string[] header) {
            for(int i=0; i<header.Length; ++i) {
                // Headers may carry a suffix after a slash, so "Name/xx" yields key "Name" and
                // parameter "xx", while "Face" yields parameter null. If a key repeats, the later
                // column wins for the plain assignments.
                string[] keys = header[i].Split('/');
                string key = keys[0];
                string parameter = (keys.Length <= 1) ? null : keys[1];

                switch (key) {
                    case "Type":
                    type = i;
                        break;
                    case "Name":
                    assignLocalizedIndex(parameter, i, ref name, ref nameLocalized);
                        break;
                    case "Alias":
                    assignLocalizedIndex(parameter, i, ref alias, ref aliasLocalized);
                        break;
                    case "Face":
                    face = i;
                        break;
                    case "Sprite":
                    sprite = i;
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
	
    public EventCharacterType type;
    public string name = string.Empty;
	public string alias = string.Empty;
    public string face = string.Empty;
    public string sprite = string.Empty;

    // ------------------------------------------------
    // AbstractMasterData
    // ------------------------------------------------

    public override void setup(Indexes indexes, string[] values) {
        // Type is the one required column, because its index is used below without a range check.
        DebugUtil.assert(indexes.type >= 0, "index is not found.");

        type = EventCharacterTypeUtil.parse(values[indexes.type]);

        tryGetLocalizedText(values, indexes.name, indexes.nameLocalized, ref name, "-");
        tryGetLocalizedText(values, indexes.alias, indexes.aliasLocalized, ref alias, "-");
        tryGetText(values, indexes.face, ref face);
        tryGetText(values, indexes.sprite, ref sprite);
    }

    //------------------------------------------------
    // function
    //------------------------------------------------
    public static EventCharacterMasterData get(EventCharacterType type) {
    if (type == EventCharacterType.Player) {
        return createPlayerCharacterData();
    }

    EventCharacterMasterData data = null;

    // A type absent from the loaded table still gets a record, with only type set and every text
    // left empty. That record is built anew on each call and is not added to the table.
    if (!DataManager.instance.eventCharacters.TryGetValue(type, out data)) {
        var d = new EventCharacterMasterData();
        d.type = type;
        return d;
    }

    return data; 
    }

    /// <summary>
    /// Reads the player's name at call time, so a name change shows up on the next call; face,
    /// sprite and alias stay empty.
    /// </summary>
    static public EventCharacterMasterData createPlayerCharacterData() {
        var data  = new EventCharacterMasterData();
        data.type = EventCharacterType.Player;
        data.name = DataManager.instance.playData.name;

        return data;
    }
}
