/// <summary>
/// Holds one row of the extra dungeon sheet. Indexes.setup maps header names to column numbers
/// once, and setup then fills the title, description and difficulty texts and three level numbers
/// from a value row. Title is the asserted column; type and the level columns are optional, and the
/// level fields start at 1 before tryGetUint runs. Header suffixes after a slash are passed on to
/// the localized-index helper for title, description and difficulty.
/// </summary>
public class ExtraDungeonMasterData : AbstractMasterData<ExtraDungeonMasterData.Indexes> {

    // ------------------------------------------------
    // define
    // ------------------------------------------------

    public class Indexes : AbstractMasterDataIndexes {

        // ------------------------------------------------
        // property
        // ------------------------------------------------

        public int type = -1;
        public int title = -1;
        public int titleLocalized = -1;
        public int description = -1;
        public int descriptionLocalized = -1;
        public int difficulty = -1;
        public int difficultyLocalized = -1;
        public int preferedLevel = -1;
        public int minLevel = -1;
        public int maxLevel = -1;
        
        // ------------------------------------------------
        // setup
        // ------------------------------------------------

        public override void setup(string[] header) {
            for(int i=0; i<header.Length; ++i) {
                string[] keys = header[i].Split('/');
                string key = keys[0];
                // Holds the part after the first slash, or null when the header has none; any text
                // after a second slash is dropped.
                string parameter = (keys.Length <= 1) ? null : keys[1];

                switch (key) {
                    case "Type":
                        type = i;
                        break;
                    case "Title":
                        assignLocalizedIndex(parameter, i, ref title, ref titleLocalized);
                        break;
                    case "Description":
                        assignLocalizedIndex(parameter, i, ref description, ref descriptionLocalized);
                        break;
                    case "Difficulty":
                        assignLocalizedIndex(parameter, i, ref difficulty, ref difficultyLocalized);
                        break;
                    case "PreferedLevel":
                        preferedLevel = i;
                        break;
                    case "MinLevel":
                        minLevel = i;
                        break;
                    case "MaxLevel":
                        maxLevel = i;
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
    public DungeonType type;
    public string title = string.Empty;
    public string description = string.Empty;
    public string difficulty = string.Empty;
    public uint preferedLevel = 1;
    public uint minLevel = 1;
    public uint maxLevel = 1;

    // ------------------------------------------------
    // AbstractMasterData
    // ------------------------------------------------

    public override void setup(Indexes indexes, string[] values) {
        // Only the title index is asserted, and that column goes through the localized-text helper
        // rather than being indexed directly.
        DebugUtil.assert(indexes.title >= 0, "index is not found.");

        // Type is guarded because its column may be absent, in which case type keeps the enum's
        // default value.
        if (indexes.type >= 0) {
            type = DungeonTypeUtil.parse(values[indexes.type]);
        }

        tryGetLocalizedText(values, indexes.title, indexes.titleLocalized, ref title, "-");
        tryGetLocalizedText(values, indexes.description, indexes.descriptionLocalized, ref description, "-");
        // Turns the two-character sequence backslash-n from the sheet into a real line break, so
        // "Floor 1\nBoss" becomes two lines. Title and difficulty get no such conversion.
        description = description.Replace(@"\n", "\n");
        tryGetLocalizedText(values, indexes.difficulty, indexes.difficultyLocalized, ref difficulty, "-");
        
        // preferedLevel, minLevel and maxLevel are read independently, and nothing here checks
        // their order.
        tryGetUint(values, indexes.preferedLevel, ref preferedLevel);
        tryGetUint(values, indexes.minLevel, ref minLevel);
        tryGetUint(values, indexes.maxLevel, ref maxLevel);
    }
}
