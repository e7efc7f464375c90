/*
 * An elemental attack-down debuff: its StatusEffectType encodes which of five elements it hits,
 * and its first value slot holds how much to take away. On start it lowers the holder's
 * extraPowers entry for that element, shows an effect with the amount and plays the debuff sound;
 * onCancel adds the same amount back, so the two must stay paired to leave the stat unchanged.
 */
using UnityEngine;

public class PowerDownElementStatusEffect : AbstractElementStatusEffect {
	public PowerDownElementStatusEffect(StatusEffectLocalData data): base(data) {
		// do nothing
	}
	
	/// <summary>
	/// The element is turned into a type here; any element outside the five gives Invalid, which
	/// element then reads back as None.
	/// </summary>
	public PowerDownElementStatusEffect(uint waitCount, ElementType element, uint extraPower): base(getType(element), waitCount, extraPower, 0, 0) {
		// do nothing
	}
	
	public PowerDownElementStatusEffect(StatusEffectMasterData data): base(data) {
		// do nothing
	}
	
	
	//============================================================
	// インスタンス変数:virtual
	//============================================================
	public override ElementType element {
		get {
			// Reverse of getType; any other type, Invalid included, yields None.
			switch (type) {
			case StatusEffectType.PowerDownFire:
				{
					return ElementType.Fire;
				}
				
			case StatusEffectType.PowerDownWater:
				{
					return ElementType.Water;
				}
				
			case StatusEffectType.PowerDownWind:
				{
					return ElementType.Wind;
				}
				
			case StatusEffectType.PowerDownLight:
				{
					return ElementType.Light;
				}
				
			case StatusEffectType.PowerDownDark:
				{
					return ElementType.Dark;
				}
				
			default:
				{
					return ElementType.None;
				}
			}
		}
	}
	
	public override ResourcePath.Effect? effect {
		get {
			switch (element) {
			// None falls back to the generic Debuff effect instead of an element one.
			case ElementType.None:
				{
					return ResourcePath.Effect.Debuff;
				}
				
			case ElementType.Fire:
				{
					return ResourcePath.Effect.Debuff_PowerDown_Fire;
				}
				
			case ElementType.Water:
				{
					return ResourcePath.Effect.Debuff_PowerDown_Water;
				}
				
			case ElementType.Wind:
				{
					return ResourcePath.Effect.Debuff_PowerDown_Wind;
				}
				
			case ElementType.Light:
				{
					return ResourcePath.Effect.Debuff_PowerDown_Light;
				}
				
			case ElementType.Dark:
				{
					return ResourcePath.Effect.Debuff_PowerDown_Dark;
				}
				
			default:
				{
					// Only an element value outside the six listed cases reaches here.
					DebugUtil.assert(false, "Unexpected Element: " + element);
					return null;
				}
			}
		}
	}
	
	public override Sprite sprite {
		get {
			switch (element) {
			case ElementType.Fire:
				{
					return reference.debuff_attackdown_fire;
				}
				
			case ElementType.Water:
				{
					return reference.debuff_attackdown_water;
				}
				
			case ElementType.Wind:
				{
					return reference.debuff_attackdown_wind;
				}
				
			case ElementType.Light:
				{
					return reference.debuff_attackdown_light;
				}
				
			case ElementType.Dark:
				{
					return reference.debuff_attackdown_dark;
				}
				
			default:
				{
					return null; // 発動しない
				}
			}
		}
	}
	
	
	//============================================================
	// インスタンス変数:独自
	//============================================================
	public uint extraPower {
		get {
			return value1;
		}
	}
	
	
	//============================================================
	// インスタンスメソッド:virtual
	//============================================================
	public override ITask createTaskOnStart(AbstractBattleCharacter battleCharacter) {
		TaskQueue tasks = new TaskQueue();
		
		tasks.add(() => {
			// element casts to the array index, so for Fire with extraPower 20 the Fire entry
			// drops by 20; the uint amount is cast to int before subtracting.
			battleCharacter.extraPowers[(int)element] -= (int)extraPower;
			scene.addBuffEffect(battleCharacter, extraPower);
			SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Battle_Debuff);
		});
		
		return tasks;
	}
	
	public override void onCancel(AbstractBattleCharacter battleCharacter) {
		// Adds back exactly what createTaskOnStart subtracted, e.g. +20 after the -20 above,
		// returning the entry to its prior value.
		battleCharacter.extraPowers[(int)element] += (int)extraPower;
	}
	
	
	//============================================================
	// クラスメソッド
	//============================================================
	private static StatusEffectType getType(ElementType element) {
		// Used only by the element constructor to pick the matching PowerDown type.
		switch (element) {
		case ElementType.Fire:
			{
				return StatusEffectType.PowerDownFire;
			}
			
		case ElementType.Water:
			{
				return StatusEffectType.PowerDownWater;
			}
			
		case ElementType.Wind:
			{
				return StatusEffectType.PowerDownWind;
			}
			
		case ElementType.Light:
			{
				return StatusEffectType.PowerDownLight;
			}
			
		case ElementType.Dark:
			{
				return StatusEffectType.PowerDownDark;
			}
			
		default:
			{
				return StatusEffectType.Invalid;
			}
		}
	}
}
