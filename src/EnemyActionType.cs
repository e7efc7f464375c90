/*===============================================================================

	行動種別

	[ EnemyActionType ]

===============================================================================*/
public enum EnemyActionType {
	  /// <summary>
	  /// The Ratio variants scale with the maximum HP.
	  /// </summary>
	  None  		//!< 無効
	, Attack		//!< 攻撃
	, AttackRatio	//!< 攻撃（最大HP比）
	, Heal			//!< 回復
	, HealRatio		//!< 回復（最大HP比）
}
