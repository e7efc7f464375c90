/*
 * Builds the player's level-based spec from one master-data row: Indexes.setup records which
 * column holds each value, then setup copies that row's cells into fields whose initializers are
 * their starting values. The header pass must run first, because the row pass reads only the
 * column positions it stored. The three get methods then derive per-level numbers from the loaded
 * fields: bag capacity by tier, experience needed for a level, and a cost shaped by costCurve.
 */
using System;
using UnityEngine;

public class PlayerSpecMasterData : AbstractMasterData<PlayerSpecMasterData.Indexes> {
	/// <summary>
	/// Column positions for each field; -1 means the header never named that column, and a repeated
	/// plain header keeps its last position.
	/// </summary>
	public class Indexes : AbstractMasterDataIndexes {
		public int defaultName = -1;
		public int defaultNameLocalized = -1;
		public int boxCapacity = -1;
		public int bagCapacity1 = -1;
		public int bagCapacity2 = -1;
		public int bagCapacity3 = -1;
		public int bagCapacity4 = -1;
		public int costInitial = -1;
		public int costFinal = -1;
		public int costCurve = -1;
		public int expBase = -1;
		public int expRatio = -1;
		public int defaultLevel = -1;
		public int defaultMoney = -1;
		public override void setup(string[] header) {
			for(int i = 0; i < header.Length; ++i) {
				// A header may read "DefaultName/zh-Hant"; the part after the slash is handed to the
				// localized-index lookup as the language code.
				string[] headerParts = header[i].Split('/');
				string headerName = headerParts[0];
				string languageCode = (headerParts.Length > 1) ? headerParts[1] : null;
				// The switch uses only the part before the slash, so a header such as
				// "BoxCapacity/en" still maps to boxCapacity and its language code is dropped.
				switch(headerName) {
				case "DefaultName": assignLocalizedIndex(languageCode, i, ref defaultName, ref defaultNameLocalized); break;
				case "BoxCapacity": boxCapacity = i; break;
				case "BagCapacity1": bagCapacity1 = i; break;
				case "BagCapacity2": bagCapacity2 = i; break;
				case "BagCapacity3": bagCapacity3 = i; break;
				case "BagCapacity4": bagCapacity4 = i; break;
				case "CostInitial": costInitial = i; break;
				case "CostFinal": costFinal = i; break;
				case "CostCurve": costCurve = i; break;
				case "ExpBase": expBase = i; break;
				case "ExpRatio": expRatio = i; break;
				case "DefaultLevel": defaultLevel = i; break;
				case "DefaultMoney": defaultMoney = i; break;
				default: DebugUtil.warning("Ignored Index: " + header[i]); break;
				}
			}
		}
	}
	
	public string defaultName = string.Empty;
	public uint defaultLevel = 0;
	public uint defaultMoney = 0;
	public uint boxCapacity = 1;
	public uint bagCapacity1 = 1;
	public uint bagCapacity2 = 1;
	public uint bagCapacity3 = 1;
	public uint bagCapacity4 = 1;
	public uint costInitial = 1;
	public uint costFinal = 1;
	public CurveType costCurve = CurveType.Linear;
	public uint expBase = 100;
	/// <summary>
	/// expRatio is a percentage: getRequiredExpTo turns 10 into a per-level factor of 1.10.
	/// </summary>
	public uint expRatio = 10;
	
	public override void setup(Indexes indexes, string[] values) {
		tryGetLocalizedText(values, indexes.defaultName, indexes.defaultNameLocalized, ref defaultName, "-");
		tryGetUint(values, indexes.boxCapacity, ref boxCapacity);
		tryGetUint(values, indexes.bagCapacity1, ref bagCapacity1);
		tryGetUint(values, indexes.bagCapacity2, ref bagCapacity2);
		tryGetUint(values, indexes.bagCapacity3, ref bagCapacity3);
		tryGetUint(values, indexes.bagCapacity4, ref bagCapacity4);
		tryGetUint(values, indexes.costInitial, ref costInitial);
		tryGetUint(values, indexes.costFinal, ref costFinal);
		// The curve column is parsed only when it is present; otherwise the curve stays Linear.
		if(0 <= indexes.costCurve) { costCurve = CurveTypeUtil.parse(values[indexes.costCurve]); }
		tryGetUint(values, indexes.expBase, ref expBase);
		tryGetUint(values, indexes.expRatio, ref expRatio);
		tryGetUint(values, indexes.defaultLevel, ref defaultLevel);
		tryGetUint(values, indexes.defaultMoney, ref defaultMoney);
	}
	
	/// <summary>
	/// Levels 0 and 1 share bagCapacity1, and any level above 4 stays at bagCapacity4; level 7, for
	/// example, returns bagCapacity4.
	/// </summary>
	public uint getBagCapacity(uint level) {
		switch(level) {
		case 0 : return bagCapacity1;
		case 1 : return bagCapacity1;
		case 2 : return bagCapacity2;
		case 3 : return bagCapacity3;
		case 4 : return bagCapacity4;
		default : return bagCapacity4;
		}
	}
	
	public uint getRequiredExpTo(uint level) {
		// Levels 0 and 1 need no experience, and a level past Definitions.maxLevel also yields 0.
		if(1 >= level) { return 0; }
		if(Definitions.maxLevel < level) { return 0; }
		// 指数的に増え続け、Lv99で100万程度になるように
		int pow = (int)level - 2;
		float ratio = 1.0f + (float)expRatio * 0.01f;
		return MathUtil.roundToUint((float)expBase * Mathf.Pow(ratio, pow));
	}
	
	public uint getCost(uint level) {
		// MathUtil.calcRatio gets 1, Definitions.maxLevel and level, and its result goes into
		// CurveUtil.curve with costInitial, costFinal and costCurve, so the row sets both end
		// costs and the curve shape.
		float r = MathUtil.calcRatio(1u, Definitions.maxLevel, level);
		return CurveUtil.curve(costInitial, costFinal, r, costCurve);
	}
}
