/// <summary>
/// Status effects; each element group follows ElementType order after None.
/// </summary>
public enum StatusEffectType
{
	Invalid,			//!< 無効

	Heal,				//!< 回復
	HpUp,				//!< HP上昇
	HpRatioUp,			//!< HP率上昇
	Patience,			//!< ガマン
	Invincible,			//!< 無敵
	LuckUp,				//!< 幸運
	CriticalDown,		//!< クリティカル回避

	ExpUp,				//!< 経験値上昇
	MoneyUp,			//!< 金貨上昇
	ItemDropRateUp,		//!< アイテムドロップ率上昇
	Poison,				//!< 毒

	CountStop,			//!< カウント停止

	ResistFire,			//!< 火属性耐性
	ResistWater,		//!< 水属性耐性
	ResistWind,			//!< 風属性耐性
	ResistLight,		//!< 光属性耐性
	ResistDark,			//!< 闇属性耐性

	PowerDownFire,		//!< 火属性低下
	PowerDownWater,		//!< 水属性低下
	PowerDownWind,		//!< 風属性低下
	PowerDownLight,		//!< 光属性低下
	PowerDownDark,		//!< 闇属性低下

	WeaknessFire,		//!< 火属性弱点
	WeaknessWater,		//!< 水属性弱点
	WeaknessWind,		//!< 風属性弱点
	WeaknessLight,		//!< 光属性弱点
	WeaknessDark,		//!< 闇属性弱点
}
