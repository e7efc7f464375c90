/// <summary>
/// Item effect kinds. Invalid is zero and the default. Active effects come first, Passive_ variants
/// of several effects follow, and Kill is the last member.
/// </summary>
public enum ItemType {
	  Invalid

	, Heal
	, HealRatio
	, HealStatusEffect
	, HpUp
	, HpRatioUp
	, Patience
	, Invincible
	, ResistElement
	, LuckUp
	, Barrier
	, BarrierHeal
	, ExpUp
	, MoneyUp
	, ItemDropRateUp
	, CurePoison
	, Attack
	, AttackRatio
	, Poison
	, PowerDownElement
	, WeaknessElement
	, CountUp
	, CountDown
	, CountStop
	, CriticalDown
	, Passive_HpUp
	, Passive_Barrier
	, Passive_LuckUp
	, Passive_ResistElement
	, Passive_ResistAllElement
	, Passive_ExpUp
	, Passive_MoneyUp
	, Passive_ItemDropRateUp
	, Unidentified
	, Dummy
	, Wait
	, BagCapacity
	, Kill	//敵を即死させる。魔法神対応。
};
