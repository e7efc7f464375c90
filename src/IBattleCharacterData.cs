using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Battle data; hp is the maximum HP within the battle.
/// </summary>
public interface IBattleCharacterData {
	uint hp { get; } // バトル内の最大HP
}

public interface IEnemyBattleCharacterData : IBattleCharacterData {
	string name { get; }							// 名前
	string sprite { get; }							// スプライト
	string thumbnail { get; }						// サムネイル
	ElementType element { get; }					// 属性
	bool isHuman { get; }							// 人型か
	uint level { get; }							// レベル
	uint minCount { get; }							// 最小行動回数
	uint maxCount { get; }							// 最大行動回数
	uint minPower { get; }							// 攻撃力下限値
	uint maxPower { get; }							// 攻撃力上限値
	uint exp { get; }								// 獲得経験値
	uint money { get; }							// 獲得金貨
	IEnumerable<EnemyMasterData.EnemyActionPattern> actionPatterns { get; }		// 行動パターンリスト
	IEnumerable<IDropItemData> dropItems { get; }					// ドロップアイテムリスト
	/// <summary>
	/// Null when the enemy has no further form.
	/// </summary>
	IEnemyBattleCharacterData nextForm { get; }	// 次フォーム（なければnull）
	bool isSpecialBoss { get; }					// 特別ボスか（破壊神ヒーリグとか）
}
