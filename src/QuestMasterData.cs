/// <summary>
/// Reads one quest definition row. Indexes.setup maps each header to its column, taking the
/// language code from a "Name/xx" header, and setup then copies the row. It asserts that the Key,
/// Name, DungeonKey and Rank columns exist before reading them by direct index. Type and BGM are
/// enum columns parsed only when present, so without them a quest stays Normal with an Invalid BGM.
/// The other text and number columns are optional.
/// </summary>
public class QuestMasterData : AbstractMasterData<QuestMasterData.Indexes> {
	public class Indexes : AbstractMasterDataIndexes {
		public int key = -1;
		public int name = -1;
		public int nameLocalized = -1;
		public int type = -1;
		public int dungeonKey = -1;
		public int rank = -1;
		public int money = -1;
		public int bgm = -1;
		public int background = -1;
		public int foreground = -1;
		public int triggerKey = -1;
		public override void setup(string[] header) {
			for(int i = 0; i < header.Length; ++i) {
				// Only Name uses languageCode; a header like "Rank/en" still matches Rank through
				// its first part.
				string[] representData = header[i].Split('/');
				string headerName = representData[0];
				string languageCode = (representData.Length > 1) ? representData[1] : null;
				switch(headerName) {
				case "Key": key = i; break;
				// Name supports the "Name/<language code>" header form for its localized text.
				case "Name": assignLocalizedIndex(languageCode, i, ref name, ref nameLocalized); break;
				case "Type": type = i; break;
				case "DungeonKey": dungeonKey = i; break;
				case "Rank": rank = i; break;
				case "Money": money = i; break;
				case "BGM": bgm = i; break;
				case "Background": background = i; break;
				case "Foreground": foreground = i; break;
				case "TriggerKey": triggerKey = i; break;
				default: DebugUtil.warning("Ignored Index: " + header[i]); break;
				}
			}
		}
	}
	
	public string key = string.Empty;
	public string name = string.Empty;
	public QuestType type = QuestType.Normal;
	public string dungeonKey = string.Empty;
	public uint rank = 1;
	public uint money = 0;
	public BGMType bgm = BGMType.Invalid;
	public string background = string.Empty;
	public string foreground = string.Empty;
	public string triggerKey = string.Empty;
	
	public override void setup(Indexes indexes, string[] values) {
		DebugUtil.assert(0 <= indexes.key, "index is not found.");
		DebugUtil.assert(0 <= indexes.name, "index is not found.");
		DebugUtil.assert(0 <= indexes.dungeonKey, "index is not found.");
		DebugUtil.assert(0 <= indexes.rank, "index is not found.");
		key = values[indexes.key];
		tryGetLocalizedText(values, indexes.name, indexes.nameLocalized, ref name, "-");
		if(0 <= indexes.type) type = QuestTypeUtil.parse(values[indexes.type]);
		dungeonKey = values[indexes.dungeonKey];
		// Rank passes its current value, 1 by default, as getUint's second argument.
		rank = getUint(values[indexes.rank], rank);
		tryGetUint(values, indexes.money, ref money);
		if(0 <= indexes.bgm) bgm = BGMTypeUtil.parse(values[indexes.bgm]);
		tryGetText(values, indexes.background, ref background);
		tryGetText(values, indexes.foreground, ref foreground);
		tryGetText(values, indexes.triggerKey, ref triggerKey);
	}
}
