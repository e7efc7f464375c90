/*===============================================================================

	敵の行動演出

	[ EnemyActionAnimation ]

===============================================================================*/
public enum EnemyActionAnimation
{
	/// <summary>
	/// Default and None differ: None explicitly suppresses the animation.
	/// </summary>
	Default,	//!< デフォルト

	None,		//!< 演出しない
	Attack,		//!< 攻撃
	Fight,		//!< 構える
	Jump,		//!< ジャンプ
	Drink,		//!< おくすりのみのみ
}
