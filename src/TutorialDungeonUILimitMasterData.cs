/// <summary>
/// Loads the tutorial dungeon UI limits for each timing: which of Fight, Magic and Item can be
/// chosen, and which item key may be used. Indexes.setup records column positions by exact header
/// name. setup requires Timing and parses it through TutorialQuestEventTimingUtil. The flags and
/// the item key are passed to tryGetBool and tryGetText, and otherwise keep false and empty.
/// </summary>
public class TutorialDungeonUILimitMasterData : AbstractMasterData<TutorialDungeonUILimitMasterData.Indexes> {
	//================================================================================
	// 内部クラス

	public class Indexes : AbstractMasterDataIndexes {
		public int timing	= -1;
		public int fight	= -1;
		public int magic	= -1;
		public int item		= -1;
		public int itemKey	= -1;

		public override void setup(string[] header) {
			for (int i = 0; i < header.Length; ++i) {
				switch (header[i]) {
				case "Timing":
					timing = i;
					break;
				case "Fight":
					fight = i;
					break;
				case "Magic":
					magic = i;
					break;
				case "Item":
					item = i;
					break;
				case "ItemKey":
					itemKey = i;
					break;
				default:
					DebugUtil.warning("Ignored Index: " + header[i]);
					break;
				}
			}
		}
	}

	//================================================================================
	// プロパティ

	// イベント発生タイミング
	public TutorialQuestEventTiming	timing = default(TutorialQuestEventTiming);
	// Fightを選択できるなら true
	public bool	fight = false;
	// Magicを選択できるなら true
	public bool	magic = false;
	// Item使用できるなら true
	public bool item = false;
	// Item使用で使用できるアイテムKey
	public string	itemKey = string.Empty;

	//================================================================================
	// メソッド

	public override void setup(Indexes indexes, string[] values) {
		// A missing Timing column would make the next line index with -1, so the assert flags it
		// first.
		DebugUtil.assert(indexes.timing >= 0, "index is not found.");
		this.timing = TutorialQuestEventTimingUtil.parse(values[indexes.timing]);

		tryGetBool(values, indexes.fight, ref this.fight);
		tryGetBool(values, indexes.magic, ref this.magic);
		tryGetBool(values, indexes.item, ref this.item);
		tryGetText(values, indexes.itemKey, ref this.itemKey);
	}
}
