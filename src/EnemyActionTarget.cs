/*===============================================================================

	行動対象

	[ EnemyActionTarget ]

===============================================================================*/
public enum EnemyActionTarget {
	  /// <summary>
	  /// None has value zero, so an unset EnemyActionTarget field means no target.
	  /// </summary>
	  None		//!< 無効
	, Player	//!< プレイヤー
	, MySelf	//!< 自分自身
}
