/// <summary>
/// Accessory effects; the resist entries follow ElementType order after None.
/// </summary>
public enum AccessoryEffectType
{
	Invalid,		//!< 無効

	HpUp,			//!< HP上昇
	Barrier,		//!< バリア
	LuckUp,			//!< 幸運上昇
	ExpUp,			//!< 経験値上昇
	MoneyUp,		//!< ゴールド上昇
	ItemDropRateUp,	//!< アイテムドロップ率上昇
	ResistFire,		//!< 火属性耐性
	ResistWater,	//!< 水属性耐性
	ResistWind,		//!< 風属性耐性
	ResistLight,	//!< 光属性耐性
	ResistDark,		//!< 闇属性耐性
	ResistAll,		//!< 全属性耐性
}
