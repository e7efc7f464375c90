/*
 * Reads one quest round row: which enemy at which level, a probability, sequence and special-boss
 * flags, a BGM, and the keys of events before and after the round. Unlike the encounter and
 * treasure rows, setup asserts no column. Every field, the key included, goes through a tryGet
 * helper or an index check and starts from its initializer.
 */
using System;
using UnityEngine;
using System.Security.Cryptography;

public class QuestRoundMasterData : AbstractMasterData<QuestRoundMasterData.Indexes> {
	public class Indexes : AbstractMasterDataIndexes {
		public int key = -1;
		public int enemyKey = -1;
		public int level = -1;
		public int probability = -1;
		public int isSequence = -1;
		public int isSpecialBoss = -1;
		public int bgm = -1;
		public int preEventKey = -1;
		public int postEventKey = -1;
		public override void setup(string[] header) {
			for(int i = 0; i < header.Length; ++i) {
				// Headers are matched whole, with no '/' splitting, so a suffixed header such as
				// "Key/en" falls to the warning.
				switch(header[i]) {
				case "Key": key = i; break;
				case "EnemyKey": enemyKey = i; break;
				case "Level": level = i; break;
				case "Probability": probability = i; break;
				case "IsSequence": isSequence = i; break;
				case "IsSpecialBoss": isSpecialBoss = i; break;
				case "BGM": bgm = i; break;
				case "PreEventKey": preEventKey = i; break;
				case "PostEventKey": postEventKey = i; break;
				default: DebugUtil.warning("Ignored Index: " + header[i]); break;
				}
			}
		}
	}
	
	public string key = string.Empty;
	public string enemyKey = string.Empty;
	public uint level = 1;
	/// <summary>
	/// probability starts at 0 while level starts at 1.
	/// </summary>
	public uint probability = 0;
	public bool isSequence = false;
	public bool isSpecialBoss = false;
	public BGMType bgm = BGMType.Invalid;
	public string preEventKey = string.Empty;
	public string postEventKey = string.Empty;
	
	public override void setup(Indexes indexes, string[] values) {
		tryGetText(values, indexes.key, ref key);
		tryGetText(values, indexes.enemyKey, ref enemyKey);
		tryGetUint(values, indexes.level, ref level);
		tryGetUint(values, indexes.probability, ref probability);
		tryGetBool(values, indexes.isSequence, ref isSequence);
		tryGetBool(values, indexes.isSpecialBoss, ref isSpecialBoss);
		// bgm is parsed only when the BGM column exists; otherwise it stays Invalid.
		if(0 <= indexes.bgm) bgm = BGMTypeUtil.parse(values[indexes.bgm]);
		tryGetText(values, indexes.preEventKey, ref preEventKey);
		tryGetText(values, indexes.postEventKey, ref postEventKey);
	}
}
