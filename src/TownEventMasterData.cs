/// <summary>
/// Loads town event lines. Indexes.setup splits each header on '/' into a column name and an
/// optional language code, then records positions. setup reads a row into the character, the out
/// flag, the text and the group key. Text columns are routed through assignLocalizedIndex, which
/// receives both the base and the localized positions by ref.
/// </summary>
public class TownEventMasterData : AbstractMasterData<TownEventMasterData.Indexes> {
	//================================================================================
	// 内部クラス

	public class Indexes : AbstractMasterDataIndexes {
		public int character		= -1;
		public int isOut = -1;
		public int text				= -1;
		public int textLocalized	= -1;
		public int groupKey			= -1;

		public override void setup(string[] header) {
			for (int i = 0; i < header.Length; ++i) {
				string[] names = header [i].Split ('/');
				string headerName = names [0];
				// For Text/en the name is Text and the code is en; a plain Text header gives a
				// null code.
				string languageCode = names.Length <= 1 ? null : names [1];

				switch (headerName) {
				case "Character":
					character = i;
					break;
				case "IsOut":
					this.isOut = i;
					break;
				case "Text":
					assignLocalizedIndex (languageCode, i, ref text, ref textLocalized);
					break;
				case "GroupKey":
					groupKey = i;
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

	public EventCharacterType character = default(EventCharacterType);
	public bool isOut = false;
	public string text = string.Empty;
	public string groupKey = string.Empty;

	//================================================================================
	// メソッド

	public override void setup(Indexes indexes, string[] values) {
		if (indexes.character >= 0) {
			this.character = EventCharacterTypeUtil.parse(values [indexes.character]);
		}

		tryGetBool(values, indexes.isOut, ref this.isOut);
		tryGetLocalizedText(values, indexes.text, indexes.textLocalized, ref this.text, "-");
		// Turns each two-character backslash-n sequence from the table into a real newline.
		this.text = this.text.Replace ("\\n", "\n");
		tryGetText (values, indexes.groupKey, ref this.groupKey);
	}
}
