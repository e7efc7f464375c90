/// <summary>
/// Reads one quest event row: Indexes.setup records column positions, with Title and Text headers
/// handing their language code to assignLocalizedIndex. setup then fills the fields, and Key is the
/// only column asserted. Type and Character are enum columns parsed only when present, and Text
/// also has its escaped line breaks expanded.
/// </summary>
public class QuestEventMasterData : AbstractMasterData<QuestEventMasterData.Indexes> {
	public class Indexes : AbstractMasterDataIndexes {
		public int key = -1;
		public int type = -1;
		public int wait = -1;
		public int duration = -1;
		public int known = -1;
		public int character = -1;
		public int path = -1;
		public int title = -1;
		public int titleLocalized = -1;
		public int text = -1;
		public int textLocalized = -1;
		public override void setup(string[] header) {
			for(int i = 0; i < header.Length; ++i) {
				// Headers are split on '/', but only Title and Text use the language code; any
				// other header with a slash matches on its first part alone.
				string[] representData = header[i].Split('/');
				string headerName = representData[0];
				string languageCode = (representData.Length > 1) ? representData[1] : null;
				switch(headerName) {
				case "Key": key = i; break;
				case "Type": type = i; break;
				case "Wait": wait = i; break;
				case "Duration": duration = i; break;
				case "Known": known = i; break;
				case "Character": character = i; break;
				case "Path": path = i; break;
				case "Title": assignLocalizedIndex(languageCode, i, ref title, ref titleLocalized); break;
				case "Text": assignLocalizedIndex(languageCode, i, ref text, ref textLocalized); break;
				default: DebugUtil.warning("Ignored Index: " + header[i]); break;
				}
			}
		}
	}
	
	public string key = string.Empty;
	public EventType type = EventType.Invalid;
	/// <summary>
	/// wait and known start true, so a row without those columns keeps both on.
	/// </summary>
	public bool wait = true;
	public float duration = 0.0f;
	public bool known = true;
	public EventCharacterType character = EventCharacterType.None;
	public string path = string.Empty;
	public string title = string.Empty;
	public string text = string.Empty;
	
	public override void setup(Indexes indexes, string[] values) {
		DebugUtil.assert(0 <= indexes.key, "index is not found.");
		key = values[indexes.key];
		if(0 <= indexes.type) type = EventTypeUtil.parse(values[indexes.type]);
		tryGetBool(values, indexes.wait, ref wait);
		tryGetBool(values, indexes.known, ref known);
		tryGetFloat(values, indexes.duration, ref duration);
		// Each enum is parsed only when its column exists, so a missing column leaves Invalid/None.
		if(0 <= indexes.character) character = EventCharacterTypeUtil.parse(values[indexes.character]);
		tryGetText(values, indexes.path, ref path);
		tryGetLocalizedText(values, indexes.title, indexes.titleLocalized, ref title, "-");
		tryGetLocalizedText(values, indexes.text, indexes.textLocalized, ref text, "-");
		// Turns each backslash followed by n into a real line break, so a cell reading "Hi\nthere"
		// shows on two lines; title gets no such replacement.
		text = text.Replace("\\n", "\n");
	}
}
