using UnityEngine;
using System;

/// <summary>
/// The hero's battle status, which also holds the orbs gathered in the run.
/// </summary>
[Serializable]
public class PlayerBattleCharacterStatusLocalData : BattleCharacterStatusLocalData {
	//========================================
	// フィールド
	//========================================
	[SerializeField]
	OrbContainer _orbs = new OrbContainer();

	//========================================
	// プロパティ
	//========================================
	public OrbContainer orbs {
		get { return _orbs; }
	}
}
