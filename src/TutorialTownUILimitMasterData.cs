/// <summary>
/// Loads which town buttons are enabled for each tutorial town timing: world map, office, shop,
/// Identifier and inn. Indexes.setup records column positions by exact header name and warns on any
/// other name. setup requires Timing and parses it with TutorialTownEventTimingUtil. It passes each
/// button flag to tryGetBool, so a flag keeps false unless that helper sets it.
/// </summary>
public class TutorialTownUILimitMasterData : AbstractMasterData<TutorialTownUILimitMasterData.Indexes> {
	//================================================================================
	// 内部クラス

	public class Indexes : AbstractMasterDataIndexes {
		public int timing	= -1;
		public int worldMap	= -1;
		public int office	= -1;
		public int shop		= -1;
		public int identifier = -1;
		public int inn		= -1;

		public override void setup(string[] header) {
			// A repeated header name keeps the last column's position, since each match overwrites
			// the earlier one.
			for (int i = 0; i < header.Length; ++i) {
				switch (header[i]) {
				case "Timing":
					timing = i;
					break;
				case "WorldMap":
					worldMap = i;
					break;
				case "Office":
					office = i;
					break;
				case "Shop":
					shop = i;
					break;
				case "Identifier":
					identifier = i;
					break;
				case "Inn":
					inn = i;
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
	public TutorialTownEventTiming	timing = default(TutorialTownEventTiming);
	// ワールドマップを押せるなら true
	public bool worldMap = false;
	// オフィスを押せるなら true
	public bool	office = false;
	// ショップを押せるなら true
	public bool	shop = false;
	// Identifierを押せるなら true
	public bool	identifier = false;
	// 宿を押せるなら true
	public bool	inn = false;

	//================================================================================
	// メソッド

	public override void setup(Indexes indexes, string[] values) {
		// Indexing with -1 would throw, so the assert reports a missing Timing column first.
		DebugUtil.assert(indexes.timing >= 0, "index is not found.");
		this.timing = TutorialTownEventTimingUtil.parse(values[indexes.timing]);

		tryGetBool(values, indexes.worldMap, ref this.worldMap);
		tryGetBool(values, indexes.office, ref this.office);
		tryGetBool(values, indexes.shop, ref this.shop);
		tryGetBool(values, indexes.identifier, ref this.identifier);
		tryGetBool(values, indexes.inn, ref this.inn);
	}
}
