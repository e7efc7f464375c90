using UnityEngine;
using System;

/// <summary>
/// An enemy's battle status, which also holds the turns left before its next action.
/// </summary>
[Serializable]
public class EnemyBattleCharacterStatusLocalData : BattleCharacterStatusLocalData {
	//========================================
	// フィールド
	//========================================
	[SerializeField]
	uint _actionWaitCount = 0;

	//========================================
	// プロパティ
	//========================================
	public uint actionWaitCount {
		set { _actionWaitCount = value; }
		get { return _actionWaitCount; }
	}
}
