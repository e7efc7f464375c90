/// <summary>
/// Loads rows that link a town event group key to a quest key. Indexes.setup records the Key and
/// QuestKey column positions, and setup copies the row cells at those positions.
/// </summary>
public class TownEventGroupMasterData : AbstractMasterData<TownEventGroupMasterData.Indexes> {
	//================================================================================
	// 内部クラス

	public class Indexes : AbstractMasterDataIndexes {
		public int key = -1;
		public int questKey = -1;

		public override void setup(string[] header) {
			for (int i = 0; i < header.Length; ++i) {
				switch (header[i]) {
				case "Key":
					key = i;
					break;
				case "QuestKey":
					questKey = i;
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

	public string key = string.Empty;
	public string questKey = string.Empty;

	//================================================================================
	// メソッド

	public override void setup(Indexes indexes, string[] values) {
		// Key is required: the assert flags a missing column because the next line indexes with it
		// directly. QuestKey is optional and goes through tryGetText instead.
		DebugUtil.assert(indexes.key >= 0, "index is not found.");

		this.key = values[indexes.key];
		tryGetText(values, indexes.questKey, ref this.questKey);
	}
}
