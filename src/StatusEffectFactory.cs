/*
 * Turns stored status-effect records into concrete effect objects by switching on their type, with
 * one overload for master data and one for local data. Both return null when given null or a type
 * they do not list, Invalid included, so callers must check the result. Each element family shares
 * one class, which reads its element back from the type.
 */
using UnityEngine;

public static class StatusEffectFactory {
	/// <summary>
	/// Master records with a zero count are treated as no effect and give null before the type is
	/// looked at.
	/// </summary>
	public static AbstractStatusEffect createStatusEffect(StatusEffectMasterData data) {
		if (data == null) {
			return null;
		}
		
		if (data.count == 0) {
			return null;
		}
		
		// Each type here must also appear in the local-data switch below and in the category
		// table, or it silently becomes null or Invalid there.
		switch (data.type) {
		case StatusEffectType.Heal:
			{
				return new HealStatusEffect(data);
			}
			
		case StatusEffectType.HpUp:
			{
				return new HpUpStatusEffect(data);
			}
			
		case StatusEffectType.HpRatioUp:
			{
				return new HpRatioUpStatusEffect(data);
			}
			
		case StatusEffectType.Patience:
			{
				return new PatienceStatusEffect(data);
			}
			
		case StatusEffectType.Invincible:
			{
				return new InvincibleStatusEffect(data);
			}
			
		case StatusEffectType.LuckUp:
			{
				return new LuckUpStatusEffect(data);
			}
			
		case StatusEffectType.CriticalDown:
			{
				return new CriticalDownStatusEffect(data);
			}
			
		case StatusEffectType.ExpUp:
			{
				return new ExpUpStatusEffect(data);
			}
			
		case StatusEffectType.MoneyUp:
			{
				return new MoneyUpStatusEffect(data);
			}
			
		case StatusEffectType.ItemDropRateUp:
			{
				return new ItemDropRateUpStatusEffect(data);
			}
			
		case StatusEffectType.Poison:
			{
				return new PoisonStatusEffect(data);
			}
			
		case StatusEffectType.CountStop:
			{
				return new CountStopStatusEffect(data);
			}
			
		// All five Resist types build the same class; its element property recovers which one from
		// the type.
		case StatusEffectType.ResistFire:
		case StatusEffectType.ResistWater:
		case StatusEffectType.ResistWind:
		case StatusEffectType.ResistLight:
		case StatusEffectType.ResistDark:
			{
				return new ResistElementStatusEffect(data);
			}
			
		// The PowerDown family likewise maps to one class for all five elements.
		case StatusEffectType.PowerDownFire:
		case StatusEffectType.PowerDownWater:
		case StatusEffectType.PowerDownWind:
		case StatusEffectType.PowerDownLight:
		case StatusEffectType.PowerDownDark:
			{
				return new PowerDownElementStatusEffect(data);
			}
			
		case StatusEffectType.WeaknessFire:
		case StatusEffectType.WeaknessWater:
		case StatusEffectType.WeaknessWind:
		case StatusEffectType.WeaknessLight:
		case StatusEffectType.WeaknessDark:
			{
				return new WeaknessElementStatusEffect(data);
			}
			
		default:
			{
				// Unlisted types, Invalid included, give null rather than an error.
				return null;
			}
		}
		
	}
	
	/// <summary>
	/// Unlike the master overload there is no count check, so a local record with any count still
	/// produces an effect.
	/// </summary>
	public static AbstractStatusEffect createStatusEffect(StatusEffectLocalData data) {
		if (data == null) {
			return null;
		}
		
		// Same type-to-class mapping as the master overload; the two must be edited together.
		switch (data.type) {
		case StatusEffectType.Heal:
			{
				return new HealStatusEffect(data);
			}
			
		case StatusEffectType.HpUp:
			{
				return new HpUpStatusEffect(data);
			}
			
		case StatusEffectType.HpRatioUp:
			{
				return new HpRatioUpStatusEffect(data);
			}
			
		case StatusEffectType.Patience:
			{
				return new PatienceStatusEffect(data);
			}
			
		case StatusEffectType.Invincible:
			{
				return new InvincibleStatusEffect(data);
			}
			
		case StatusEffectType.LuckUp:
			{
				return new LuckUpStatusEffect(data);
			}
			
		case StatusEffectType.CriticalDown:
			{
				return new CriticalDownStatusEffect(data);
			}
			
		case StatusEffectType.ExpUp:
			{
				return new ExpUpStatusEffect(data);
			}
			
		case StatusEffectType.MoneyUp:
			{
				return new MoneyUpStatusEffect(data);
			}
			
		case StatusEffectType.ItemDropRateUp:
			{
				return new ItemDropRateUpStatusEffect(data);
			}
			
		case StatusEffectType.Poison:
			{
				return new PoisonStatusEffect(data);
			}
			
		case StatusEffectType.CountStop:
			{
				return new CountStopStatusEffect(data);
			}
			
		case StatusEffectType.ResistFire:
		case StatusEffectType.ResistWater:
		case StatusEffectType.ResistWind:
		case StatusEffectType.ResistLight:
		case StatusEffectType.ResistDark:
			{
				return new ResistElementStatusEffect(data);
			}
			
		case StatusEffectType.PowerDownFire:
		case StatusEffectType.PowerDownWater:
		case StatusEffectType.PowerDownWind:
		case StatusEffectType.PowerDownLight:
		case StatusEffectType.PowerDownDark:
			{
				return new PowerDownElementStatusEffect(data);
			}
			
		case StatusEffectType.WeaknessFire:
		case StatusEffectType.WeaknessWater:
		case StatusEffectType.WeaknessWind:
		case StatusEffectType.WeaknessLight:
		case StatusEffectType.WeaknessDark:
			{
				return new WeaknessElementStatusEffect(data);
			}
			
		default:
			{
				// Unknown types again give null.
				return null;
			}
		}
	}
}
