/// <summary>
/// Loads tutorial quest event rows: for each timing, the event type, whether to wait, whether it is
/// known, a display duration, a character, an image path, and a localized title and text.
/// Indexes.setup splits headers on '/' so that Title and Text can have per-language columns, which
/// are handed to assignLocalizedIndex with both the base and localized index fields. setup then
/// requires Timing, parses enum columns only when they are present, and passes the rest to the
/// tryGet helpers.
/// </summary>
public class TutorialQuestEventMasterData : AbstractMasterData<TutorialQuestEventMasterData.Indexes> {
	//================================================================================
	// 内部クラス

	public class Indexes : AbstractMasterDataIndexes {
		public int timing		= -1;
		public int type			= -1;
		public int wait			= -1;
		public int duration		= -1;
		public int known		= -1;
		public int character	= -1;
		public int path			= -1;
		public int title		= -1;
		public int titleLocalized = -1;
		public int text			= -1;
		public int textLocalized = -1;

		public override void setup(string[] header) {
			for (int i = 0; i < header.Length; ++i) {
				string[] names = header [i].Split ('/');
				string headerName = names [0];
				// Only the part after the first '/' is kept as the code, so Title/en/x still
				// yields Title and en.
				string languageCode = names.Length <= 1 ? null : names [1];

				switch (headerName) {
				case "Timing":
					timing = i;
					break;
				case "Type":
					type = i;
					break;
				case "Wait":
					wait = i;
					break;
				case "Duration":
					duration = i;
					break;
				case "Known":
					known = i;
					break;
				case "Character":
					character = i;
					break;
				case "Path":
					path = i;
					break;
				case "Title":
					assignLocalizedIndex (languageCode, i, ref title, ref titleLocalized);
					break;
				case "Text":
					assignLocalizedIndex (languageCode, i, ref text, ref textLocalized);
					break;
				default:
					DebugUtil.warning ("Ignored Index: " + header[i]);
					break;
				}
			}
		}
	}

	//================================================================================
	// プロパティ

	// イベント発生タイミング
	public TutorialQuestEventTiming	timing = default(TutorialQuestEventTiming);
	// イベントのタイプ
	public TutorialQuestEventType type = default(TutorialQuestEventType);
	// 終了を待つならtrue
	public bool wait = true;
	// false なら id が分かっていても表示しない
	public bool known = true;
	// 表示時間
	public float duration = default(float);
	// キャラクター
	public EventCharacterType character = default(EventCharacterType);
	// 画像のパス
	public string path = string.Empty;
	// 説明タイトル
	public string title = string.Empty;
	// 説明文
	public string text = string.Empty;

	//================================================================================
	// メソッド

	public override void setup(Indexes indexes, string[] values) {
		DebugUtil.assert(indexes.timing >= 0, "index is not found.");
		this.timing = TutorialQuestEventTimingUtil.parse (values[indexes.timing]);

		// Type is optional; without its column, type stays default(TutorialQuestEventType).
		if (indexes.type >= 0) {
			this.type = TutorialQuestEventTypeUtil.parse(values[indexes.type]);
		}

		// wait and known start true, unlike the other flags in these tables, so unless tryGetBool
		// writes them they stay true.
		tryGetBool (values, indexes.wait, ref this.wait);
		tryGetBool (values, indexes.known, ref this.known);
		tryGetFloat(values, indexes.duration, ref this.duration);

		if (indexes.character >= 0) {
			this.character = EventCharacterTypeUtil.parse(values[indexes.character]);
		}

		tryGetText(values, indexes.path, ref this.path);
		tryGetLocalizedText(values, indexes.title, indexes.titleLocalized, ref title, "-");
		tryGetLocalizedText(values, indexes.text, indexes.textLocalized, ref text, "-");
		// Only text gets newline conversion; title keeps any literal backslash-n.
		this.text = this.text.Replace("\\n", "\n");
	}
}
