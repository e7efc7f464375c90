using UnityEngine;

/**
 * ステータス効果アイコンの参照のScriptableObject.
 */
[System.Serializable]
public class StatusEffectIconReference : ScriptableObject
{
	//-------------------------------------------------------------------
	// インスタンス変数.
	//-------------------------------------------------------------------
	/** 薬:緑. */
	public Sprite buff_drink_green = null;

	/** 薬:黄. */
	public Sprite buff_drink_yellow = null;

	/** 薬草:赤. */
	public Sprite buff_herb_red = null;

	/** 薬草:緑. */
	public Sprite buff_herb_green = null;

	/** 薬草:黄. */
	public Sprite buff_herb_yellow = null;

	/** ハート:赤. */
	public Sprite buff_heart_red = null;

	/** ハート:青. */
	public Sprite buff_heart_blue = null;

	/** 振り子. */
	public Sprite buff_pendulum = null;

	/** 盾:火. */
	public Sprite buff_shield_fire = null;

	/** 盾:水. */
	public Sprite buff_shield_water = null;

	/** 盾:風. */
	public Sprite buff_shield_wind = null;

	/** 盾:光. */
	public Sprite buff_shield_light = null;

	/** 盾:闇. */
	public Sprite buff_shield_dark = null;

	/** 封印. */
	public Sprite buff_seal = null;

	/** 金. */
	public Sprite buff_gold = null;

	/** 宝. */
	public Sprite buff_treasure = null;

	/** 花. */
	public Sprite debuff_flower = null;

	/** 毒. */
	public Sprite debuff_poison = null;

	/** 砂時計. */
	public Sprite debuff_sandglass = null;

	/** 攻撃力低下:火. */
	public Sprite debuff_attackdown_fire = null;

	/** 攻撃力低下:水. */
	public Sprite debuff_attackdown_water = null;

	/** 攻撃力低下:風. */
	public Sprite debuff_attackdown_wind = null;

	/** 攻撃力低下:光. */
	public Sprite debuff_attackdown_light = null;

	/** 攻撃力低下:闇. */
	public Sprite debuff_attackdown_dark = null;

	/** 弱点:火. */
	public Sprite debuff_weakpoint_fire = null;

	/** 弱点:水. */
	public Sprite debuff_weakpoint_water = null;

	/** 弱点:風. */
	public Sprite debuff_weakpoint_wind = null;

	/** 弱点:光. */
	public Sprite debuff_weakpoint_light = null;

	/** 弱点:闇. */
	public Sprite debuff_weakpoint_dark = null;
}
