/// <summary>
/// Loads tutorial town event rows, the town-side counterpart of the quest event table, without its
/// wait, known and duration columns. Indexes.setup splits headers on '/' to separate a column name
/// from an optional language code, and routes Title and Text through assignLocalizedIndex. setup
/// then fills timing, type, character, path, title and text from a row.
/// </summary>
public class TutorialTownEventMasterData : AbstractMasterData<TutorialTownEventMasterData.Indexes> {
	//================================================================================
	// 内部クラス

	public class Indexes : AbstractMasterDataIndexes {
		public int timing		= -1;
		public int type			= -1;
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
				// Title/en gives the name Title and the code en; a header without '/' gives a null
				// code, which assignLocalizedIndex receives as is.
				string languageCode = names.Length <= 1 ? null : names [1];

				switch (headerName) {
				case "Timing":
					timing = i;
					break;
				case "Type":
					type = i;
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
	public TutorialTownEventTiming	timing = default(TutorialTownEventTiming);
	// イベントのタイプ
	public TutorialTownEventType type = default(TutorialTownEventType);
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
		// Timing is the one required column; the assert runs before values is indexed with it.
		DebugUtil.assert(indexes.timing >= 0, "index is not found.");
		this.timing = TutorialTownEventTimingUtil.parse (values[indexes.timing]);

		if (indexes.type >= 0) {
			this.type = TutorialTownEventTypeUtil.parse(values[indexes.type]);
		}

		// Character is parsed only when its column exists, since a -1 index would throw.
		if (indexes.character >= 0) {
			this.character = EventCharacterTypeUtil.parse(values[indexes.character]);
		}

		tryGetText(values, indexes.path, ref this.path);
		tryGetLocalizedText(values, indexes.title, indexes.titleLocalized, ref title, "-");
		tryGetLocalizedText(values, indexes.text, indexes.textLocalized, ref text, "-");
		// Converts literal backslash-n pairs in the text cell to newlines; the title is left
		// unchanged.
		this.text = this.text.Replace("\\n", "\n");
	}
}
