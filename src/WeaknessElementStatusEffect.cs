/*
 * An elemental weakness debuff: its type names one of five elements and its first value slot holds
 * how much tolerance is lost. On start it lowers the holder's tolerances entry for that element,
 * shows a debuff effect with the amount and plays the debuff sound; onCancel restores the same
 * amount. It shares the tolerances array with the resist buff, so a resist and a weakness on the
 * same element net out in one entry.
 */
using UnityEngine;

public class WeaknessElementStatusEffect : AbstractElementStatusEffect {
	public WeaknessElementStatusEffect(StatusEffectLocalData data): base(data) {
		// do nothing
	}
	
	/// <summary>
	/// The last argument is the tolerance to remove; an element outside the five becomes Invalid,
	/// read back as None.
	/// </summary>
	public WeaknessElementStatusEffect(uint waitCount, ElementType element, uint tolerance): base(getType(element), waitCount, tolerance, 0, 0) {
		// do nothing
	}
	
	public WeaknessElementStatusEffect(StatusEffectMasterData data): base(data) {
		// do nothing
	}
	
	
	//============================================================
	// インスタンス変数:virtual
	//============================================================
	public override ElementType element {
		get {
			// Any type outside the five Weakness values yields None.
			switch (type) {
			case StatusEffectType.WeaknessFire:
				{
					return ElementType.Fire;
				}
				
			case StatusEffectType.WeaknessWater:
				{
					return ElementType.Water;
				}
				
			case StatusEffectType.WeaknessWind:
				{
					return ElementType.Wind;
				}
				
			case StatusEffectType.WeaknessLight:
				{
					return ElementType.Light;
				}
				
			case StatusEffectType.WeaknessDark:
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
			case ElementType.None:
				{
					return ResourcePath.Effect.Debuff;
				}
				
			case ElementType.Fire:
				{
					return ResourcePath.Effect.Debuff_Weakness_Fire;
				}
				
			case ElementType.Water:
				{
					return ResourcePath.Effect.Debuff_Weakness_Water;
				}
				
			case ElementType.Wind:
				{
					return ResourcePath.Effect.Debuff_Weakness_Wind;
				}
				
			case ElementType.Light:
				{
					return ResourcePath.Effect.Debuff_Weakness_Light;
				}
				
			case ElementType.Dark:
				{
					return ResourcePath.Effect.Debuff_Weakness_Dark;
				}
				
			default:
				{
					// Only an element value outside the six listed cases lands here.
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
					return reference.debuff_weakpoint_fire;
				}
				
			case ElementType.Water:
				{
					return reference.debuff_weakpoint_water;
				}
				
			case ElementType.Wind:
				{
					return reference.debuff_weakpoint_wind;
				}
				
			case ElementType.Light:
				{
					return reference.debuff_weakpoint_light;
				}
				
			case ElementType.Dark:
				{
					return reference.debuff_weakpoint_dark;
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
	public uint tolerance {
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
			// With Fire and tolerance 10 the Fire entry drops by 10, so a Fire resist of +15
			// already applied leaves a net +5.
			battleCharacter.tolerances[(int)element] -= (int)tolerance;
			scene.addDebuffEffect(battleCharacter, tolerance);
			SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Battle_Debuff);
		});
		
		return tasks;
	}
	
	public override void onCancel(AbstractBattleCharacter battleCharacter) {
		// Adds back the amount removed at start, e.g. +10 after the -10 above.
		battleCharacter.tolerances[(int)element] += (int)tolerance;
	}
	
	
	//============================================================
	// クラスメソッド
	//============================================================
	private static StatusEffectType getType(ElementType element) {
		// Must stay the inverse of element so a built effect reports the element it was given.
		switch (element) {
		case ElementType.Fire:
			{
				return StatusEffectType.WeaknessFire;
			}
			
		case ElementType.Water:
			{
				return StatusEffectType.WeaknessWater;
			}
			
		case ElementType.Wind:
			{
				return StatusEffectType.WeaknessWind;
			}
			
		case ElementType.Light:
			{
				return StatusEffectType.WeaknessLight;
			}
			
		case ElementType.Dark:
			{
				return StatusEffectType.WeaknessDark;
			}
			
		default:
			{
				return StatusEffectType.Invalid;
			}
		}
	}
}
