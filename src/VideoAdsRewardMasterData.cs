/// <summary>
/// Loads a per-quest reward table for video ads and draws one of five reward items by weight. Items
/// 1 to 4 carry their own probability columns; item 5 has none and receives whatever remains of
/// 100. nextTrial reads the player's box through the DataManager singleton to zero the weight of
/// items already held at the maximum count. The 1-based number it returns is meant for getReward.
/// </summary>
public class VideoAdsRewardMasterData : AbstractMasterData<VideoAdsRewardMasterData.Indexes> {
	//================================================================================
	// 内部クラス

	public class Indexes : AbstractMasterDataIndexes {
		public int questKey			= -1;
		public int itemKey1			= -1;
		public int probability1		= -1;
		public int itemKey2			= -1;
		public int probability2		= -1;
		public int itemKey3			= -1;
		public int probability3		= -1;
		public int itemKey4			= -1;
		public int probability4		= -1;
		/// <summary>
		/// There is no Probability5 column; probability5 is computed from the other four.
		/// </summary>
		public int itemKey5			= -1;

		public override void setup(string[] header) {
			for (int i = 0; i < header.Length; ++i) {
				switch (header[i]) {
				case "QuestKey":
					questKey = i;
					break;
				case "ItemKey1":
					itemKey1 = i;
					break;
				case "Probability1":
					probability1 = i;
					break;
				case "ItemKey2":
					itemKey2 = i;
					break;
				case "Probability2":
					probability2 = i;
					break;
				case "ItemKey3":
					itemKey3 = i;
					break;
				case "Probability3":
					probability3 = i;
					break;
				case "ItemKey4":
					itemKey4 = i;
					break;
				case "Probability4":
					probability4 = i;
					break;
				case "ItemKey5":
					itemKey5 = i;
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

	// クエストキー
	public string	questKey = string.Empty;
	// アイテムキー１
	public string	itemKey1 = string.Empty;
	// 確率１
	public uint		probability1 = 1;
	// アイテムキー２
	public string	itemKey2 = string.Empty;
	// 確率２
	public uint		probability2 = 1;
	// アイテムキー３
	public string	itemKey3 = string.Empty;
	// 確率３
	public uint		probability3 = 1;
	// アイテムキー４
	public string	itemKey4 = string.Empty;
	// 確率４
	public uint		probability4 = 1;
	// アイテムキー５
	public string	itemKey5 = string.Empty;

	//================================================================================
	// アクセサ

	public ItemMasterData item1 {
		// Each access looks the key up through ItemFactory again; nothing is cached here.
		get { return ItemFactory.getMasterData(this.itemKey1); }
	}

	public ItemMasterData item2 {
		get { return ItemFactory.getMasterData(this.itemKey2); }
	}

	public ItemMasterData item3 {
		get { return ItemFactory.getMasterData(this.itemKey3); }
	}

	public ItemMasterData item4 {
		get { return ItemFactory.getMasterData(this.itemKey4); }
	}

	public ItemMasterData item5 {
		get { return ItemFactory.getMasterData(this.itemKey5); }
	}

	public uint totalProbability {
		// Sums only items 1 to 4; for 10, 20, 30 and 25 it gives 85.
		get { return this.probability1 + this.probability2 + this.probability3 + this.probability4; }
	}

	public uint probability5 {
		// The remainder of 100 goes to item 5, so the four table probabilities act as percentages:
		// with a total of 85, probability5 is 15.
		get { return 100 - this.totalProbability; }
	}

	//================================================================================
	// メソッド

	public override void setup(Indexes indexes, string[] values) {
		// Every key column is read by direct indexing, so each must exist. Probabilities go
		// through tryGetUint and otherwise keep their initial 1.
		DebugUtil.assert(indexes.questKey >= 0, "index is not found.");
		DebugUtil.assert(indexes.itemKey1 >= 0, "index is not found.");
		DebugUtil.assert(indexes.probability1 >= 0, "index is not found.");
		DebugUtil.assert(indexes.itemKey2 >= 0, "index is not found.");
		DebugUtil.assert(indexes.probability2 >= 0, "index is not found.");
		DebugUtil.assert(indexes.itemKey3 >= 0, "index is not found.");
		DebugUtil.assert(indexes.probability3 >= 0, "index is not found.");
		DebugUtil.assert(indexes.itemKey4 >= 0, "index is not found.");
		DebugUtil.assert(indexes.probability4 >= 0, "index is not found.");
		DebugUtil.assert(indexes.itemKey5 >= 0, "index is not found.");

		this.questKey = values[indexes.questKey];
		this.itemKey1 = values[indexes.itemKey1];
		tryGetUint(values, indexes.probability1, ref this.probability1);
		this.itemKey2 = values[indexes.itemKey2];
		tryGetUint(values, indexes.probability2, ref this.probability2);
		this.itemKey3 = values[indexes.itemKey3];
		tryGetUint(values, indexes.probability3, ref this.probability3);
		this.itemKey4 = values[indexes.itemKey4];
		tryGetUint(values, indexes.probability4, ref this.probability4);
		this.itemKey5 = values[indexes.itemKey5];
	}

	public ItemMasterData getReward(uint index) {
		switch (index) {
		case 1:
			return this.item1;
		case 2:
			return this.item2;
		case 3:
			return this.item3;
		case 4:
			return this.item4;
		case 5:
			return this.item5;
		default:
			// An out-of-range number asserts and still returns item 5, matching the fallback in
			// nextTrial.
			DebugUtil.assert(false, "Invalid Index: " + index);
			return this.item5;
		}
	}

	public uint nextTrial() {
		float[] weights = {
			this.getModifiedProbability(item1.key, probability1),
			this.getModifiedProbability(item2.key, probability2),
			this.getModifiedProbability(item3.key, probability3),
			this.getModifiedProbability(item4.key, probability4),
			this.getModifiedProbability(item5.key, probability5),
		};

		// If every item is at the cap, all weights are 0, and the draw falls back to the
		// unmodified probabilities so it does not run on all-zero weights.
		float total = 0;
		foreach (float weight in weights) {
			total += weight;
		}
		if (total <= 0) {
			weights = new float[]{
				(float)this.probability1,
				(float)this.probability2,
				(float)this.probability3,
				(float)this.probability4,
				(float)this.probability5,
			};
		}

		// The weight picker's result is shifted to 1-based; a result of -1 or lower becomes 5.
		int index = MathUtil.nextTrialByWeight(weights) + 1;
		return (uint)(index <= 0 ? 5 : index);
	}

	/// <summary>
	/// Gives 0 for an item whose identified count in the box has reached Definitions.maxItemCount;
	/// otherwise the probability goes through MathUtil.fromPercentage. For example, an item already
	/// at the cap with probability 30 contributes a weight of 0 to the draw.
	/// </summary>
	private float getModifiedProbability(string key, uint probability) {
		ItemContainer itemsInBox = SingletonGameObject<DataManager>.instance.playData.itemsInBox;
		if (itemsInBox.getIdentifiedItemCount(key) < Definitions.maxItemCount) {
			return MathUtil.fromPercentage(probability);
		}
		else {
			return 0;
		}
	}
}
