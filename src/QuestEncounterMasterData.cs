/*
 * Reads one quest encounter row that names an enemy by key, with a level and a weight, and
 * resolves that key against the enemy table held by the DataManager singleton.
 */
using System;
using UnityEngine;
using System.Security.Cryptography;

public class QuestEncounterMasterData : AbstractMasterData<QuestEncounterMasterData.Indexes> {
	public class Indexes : AbstractMasterDataIndexes {
		public int key = -1;
		public int enemyKey = -1;
		public int level = -1;
		public int weight = -1;
		public override void setup(string[] header) {
			for(int i = 0; i < header.Length; ++i) {
				switch(header[i]) {
				case "Key": key = i; break;
				case "EnemyKey": enemyKey = i; break;
				case "Level": level = i; break;
				case "Weight": weight = i; break;
				default: DebugUtil.warning("Ignored Index: " + header[i]); break;
				}
			}
		}
	}
	
	public string key = string.Empty;
	public string enemyKey = string.Empty;
	public uint level = 1;
	public uint weight = 1;
	
	/// <summary>
	/// Returns null when enemyKey has no entry in DataManager's enemies dictionary.
	/// </summary>
	public EnemyMasterData enemy {
		get {
			EnemyMasterData data = null;
			if(SingletonGameObject<DataManager>.instance.enemies.TryGetValue(enemyKey, out data)) {
				return data;
			}
			return null;
		}
	}
	
	/// <summary>
	/// Builds a new EnemyBattleCharacterData from the enemy and this row's level on every read, or
	/// returns null if the enemy key is unknown.
	/// </summary>
	public EnemyBattleCharacterData enemyBattleData {
		get {
			EnemyMasterData ed = enemy;
			if(null != ed) {
				return new EnemyBattleCharacterData(ed, level);
			}
			return null;
		}
	}
	
	public override void setup(Indexes indexes, string[] values) {
		DebugUtil.assert(0 <= indexes.key, "index is not found.");
		DebugUtil.assert(0 <= indexes.enemyKey, "index is not found.");
		DebugUtil.assert(0 <= indexes.level, "index is not found.");
		key = values[indexes.key];
		enemyKey = values[indexes.enemyKey];
		// The field's current value, 1 unless changed, is passed to getUint as its second
		// argument.
		level = getUint(values[indexes.level], level);
		tryGetUint(values, indexes.weight, ref weight);
	}
}
