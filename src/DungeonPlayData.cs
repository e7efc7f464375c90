using UnityEngine;
using System;

/// <summary>
/// Save data of a dungeon run in progress: the quest, the round reached and the hero's status.
/// </summary>
[Serializable]
public class DungeonPlayData {
	//========================================
	// フィールド
	//========================================
	[SerializeField]
	string _questKey = string.Empty;

	[SerializeField]
	uint _progress = 0;

	[SerializeField]
	PlayerBattleCharacterStatusLocalData _status = null;

	//========================================
	// プロパティ
	//========================================
	public string questKey {
		set { _questKey = value; }
		get { return _questKey; }
	}

	/**
	 * @return クエストデータ（存在しないキーなら null）
	 */
	public QuestData quest {
		get {
			QuestData quest = null;
			SingletonGameObject<DataManager>.instance.quests.TryGetValue(_questKey, out quest);
			return quest;
		}
	}

	public uint progress {
		set { _progress = value; }
		get { return _progress; }
	}

	public PlayerBattleCharacterStatusLocalData status {
		set { _status = value; }
		get { return _status; }
	}
}
