/*
 * An elemental resistance buff: its type names one of five elements and its first value slot holds
 * the tolerance gained. On start it raises the holder's tolerances entry for that element and
 * shows an effect with the amount; onCancel subtracts the same amount, so the pair leaves the stat
 * where it began. Element lookups for the effect and icon go through the type.
 */
using UnityEngine;

public class ResistElementStatusEffect : AbstractElementStatusEffect {
	public ResistElementStatusEffect(StatusEffectLocalData data): base(data) {
		// do nothing
	}
	
	/// <summary>
	/// An element outside the five maps to Invalid, and element then reports None, giving the
	/// generic Buff effect and no icon.
	/// </summary>
	public ResistElementStatusEffect(uint waitCount, ElementType element, uint tolerance): base(getType(element), waitCount, tolerance, 0, 0) {
		// do nothing
	}
	
	public ResistElementStatusEffect(StatusEffectMasterData data): base(data) {
		// do nothing
	}
	
	
	//============================================================
	// インスタンス変数:virtual
	//============================================================
	public override ElementType element {
		get {
			// Any type outside the five Resist values, Invalid included, yields None.
			switch (type) {
			case StatusEffectType.ResistFire:
				{
					return ElementType.Fire;
				}
				
			case StatusEffectType.ResistWater:
				{
					return ElementType.Water;
				}
				
			case StatusEffectType.ResistWind:
				{
					return ElementType.Wind;
				}
				
			case StatusEffectType.ResistLight:
				{
					return ElementType.Light;
				}
				
			case StatusEffectType.ResistDark:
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
					return ResourcePath.Effect.Buff;
				}
				
			case ElementType.Fire:
				{
					return ResourcePath.Effect.Buff_Resist_Fire;
				}
				
			case ElementType.Water:
				{
					return ResourcePath.Effect.Buff_Resist_Water;
				}
				
			case ElementType.Wind:
				{
					return ResourcePath.Effect.Buff_Resist_Wind;
				}
				
			case ElementType.Light:
				{
					return ResourcePath.Effect.Buff_Resist_Light;
				}
				
			case ElementType.Dark:
				{
					return ResourcePath.Effect.Buff_Resist_Dark;
				}
				
			default:
				{
					// Reached only for an element value not covered by the six cases above.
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
					return reference.buff_shield_fire;
				}
				
			case ElementType.Water:
				{
					return reference.buff_shield_water;
				}
				
			case ElementType.Wind:
				{
					return reference.buff_shield_wind;
				}
				
			case ElementType.Light:
				{
					return reference.buff_shield_light;
				}
				
			case ElementType.Dark:
				{
					return reference.buff_shield_dark;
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
			// For Water with tolerance 15 the Water entry rises by 15; the uint is cast to int
			// first. Unlike the two debuff effects, no sound is played here.
			battleCharacter.tolerances[(int)element] += (int)tolerance;
			scene.addBuffEffect(battleCharacter, tolerance);
		});
		
		return tasks;
	}
	
	public override void onCancel(AbstractBattleCharacter battleCharacter) {
		// Undoes the start step exactly, e.g. -15 after the +15 above.
		battleCharacter.tolerances[(int)element] -= (int)tolerance;
	}
	
	
	//============================================================
	// クラスメソッド
	//============================================================
	private static StatusEffectType getType(ElementType element) {
		// Feeds only the element constructor; keep it the inverse of element.
		switch (element) {
		case ElementType.Fire:
			{
				return StatusEffectType.ResistFire;
			}
			
		case ElementType.Water:
			{
				return StatusEffectType.ResistWater;
			}
			
		case ElementType.Wind:
			{
				return StatusEffectType.ResistWind;
			}
			
		case ElementType.Light:
			{
				return StatusEffectType.ResistLight;
			}
			
		case ElementType.Dark:
			{
				return StatusEffectType.ResistDark;
			}
			
		default:
			{
				return StatusEffectType.Invalid;
			}
		}
	}
}
