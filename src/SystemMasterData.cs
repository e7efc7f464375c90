/// <summary>
/// Loads the system constants table and answers numbered lookups. Indexes.setup maps each header
/// name to its column position and leaves -1 for missing columns. setup then feeds every position
/// to tryGetUint with a ref to the matching field, so a field changes only if that helper writes it
/// and otherwise stays 0. getDeduction and getRankBonus turn a 1-based number into one of the
/// numbered fields, so callers can pass a level or rank without naming fields.
/// </summary>
public class SystemMasterData : AbstractMasterData<SystemMasterData.Indexes> {
	//================================================================================
	// 内部クラス

	public class Indexes : AbstractMasterDataIndexes {
		public int defaultLuck		= -1;
		public int criticalCorrection = -1;
		public int weaknessCorrection = -1;
		public int reverseCorrection = -1;
		public int deduction1		= -1;
		public int deduction2		= -1;
		public int deduction3		= -1;
		public int escapePenalty	= -1;
		public int defeatPenalty	= -1;
		public int questRankBonus1 	= -1;
		public int questRankBonus2 	= -1;
		public int questRankBonus3 	= -1;
		public int questRankBonus4 	= -1;
		public int questRankBonus5 	= -1;

		public override void setup(string[] header) {
			// Matching is exact and case-sensitive, so a header such as deduction1 falls into the
			// warning branch and its field is never loaded.
			for (int i = 0; i < header.Length; ++i) {
				switch (header[i]) {
				case "DefaultLuck":
					defaultLuck = i;
					break;
				case "EscapePenalty":
					escapePenalty = i;
					break;
				case "DefeatPenalty":
					defeatPenalty = i;
					break;
				case "CriticalCorrection":
					criticalCorrection = i;
					break;
				case "WeaknessCorrection":
					weaknessCorrection = i;
					break;
				case "ReverseCorrection":
					reverseCorrection = i;
					break;
				case "Deduction1":
					deduction1 = i;
					break;
				case "Deduction2":
					deduction2 = i;
					break;
				case "Deduction3":
					deduction3 = i;
					break;
				case "QuestRankBonus1":
					questRankBonus1 = i;
					break;
				case "QuestRankBonus2":
					questRankBonus2 = i;
					break;
				case "QuestRankBonus3":
					questRankBonus3 = i;
					break;
				case "QuestRankBonus4":
					questRankBonus4 = i;
					break;
				case "QuestRankBonus5":
					questRankBonus5 = i;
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

	// 運補正初期値
	public uint defaultLuck = 0;
	// 会心補正
	public uint criticalCorrection = 0;
	// 弱点補正
	public uint weaknessCorrection = 0;
	// 反転補正
	public uint reverseCorrection = 0;
	// 滅殺
	public uint deduction1 = 0;
	// ふっとばし
	public uint deduction2 = 0;
	// どくだんだ
	public uint deduction3 = 0;
	// 逃走時のペナルティ
	public uint escapePenalty = 0;
	// 全滅時のペナルティ
	public uint defeatPenalty = 0;
	// クエストランクボーナス
	public uint questRankBonus1 = 0;
	public uint questRankBonus2 = 0;
	public uint questRankBonus3 = 0;
	public uint questRankBonus4 = 0;
	public uint questRankBonus5 = 0;

	//================================================================================
	// メソッド

	public override void setup(Indexes indexes, string[] values) {
		tryGetUint(values, indexes.defaultLuck, ref this.defaultLuck);
		tryGetUint(values, indexes.criticalCorrection, ref this.criticalCorrection);
		tryGetUint(values, indexes.weaknessCorrection, ref this.weaknessCorrection);
		tryGetUint(values, indexes.reverseCorrection, ref this.reverseCorrection);
		tryGetUint(values, indexes.deduction1, ref this.deduction1);
		tryGetUint(values, indexes.deduction2, ref this.deduction2);
		tryGetUint(values, indexes.deduction3, ref this.deduction3);
		// Penalties load like the other constants; a missing EscapePenalty or DefeatPenalty column
		// leaves the field at 0 unless tryGetUint writes it.
		tryGetUint(values, indexes.escapePenalty, ref this.escapePenalty);
		tryGetUint(values, indexes.defeatPenalty, ref this.defeatPenalty);
		tryGetUint(values, indexes.questRankBonus1, ref this.questRankBonus1);
		tryGetUint(values, indexes.questRankBonus2, ref this.questRankBonus2);
		tryGetUint(values, indexes.questRankBonus3, ref this.questRankBonus3);
		tryGetUint(values, indexes.questRankBonus4, ref this.questRankBonus4);
		tryGetUint(values, indexes.questRankBonus5, ref this.questRankBonus5);
	}

	/// <summary>
	/// Only 1 to 3 are mapped, and 0 or anything above 3 returns 0. For example, getDeduction(2)
	/// yields deduction2 and getDeduction(4) yields 0, so an unmapped level reads as no deduction.
	/// </summary>
	public uint getDeduction(uint index) {
		switch (index) {
		case 1:
			return this.deduction1;
		case 2:
			return this.deduction2;
		case 3:
			return this.deduction3;
		default:
			return 0;
		}
	}

	/// <summary>
	/// Ranks 1 to 5 select the matching questRankBonus field, and any other rank, including 0,
	/// gives 0: getRankBonus(5) returns questRankBonus5 while getRankBonus(6) returns 0. Adding a
	/// sixth bonus needs a new field, a header case, a tryGetUint call and a case here.
	/// </summary>
	public uint getRankBonus(uint rank) {
		switch (rank) {
		case 1:
			return this.questRankBonus1;
		case 2:
			return this.questRankBonus2;
		case 3:
			return this.questRankBonus3;
		case 4:
			return this.questRankBonus4;
		case 5:
			return this.questRankBonus5;
		default:
			return 0;
		}
	}
}
