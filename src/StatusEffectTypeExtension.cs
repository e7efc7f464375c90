/*
 * Adds lookups on StatusEffectType: whether a type is a buff or debuff, which element it concerns,
 * and its localized description text. The category comes from a table filled once in the static
 * constructor, the element from a switch over the three element families, and the description from
 * locale text keys, with the element-family texts filled by name from an element parameter. Types
 * not covered yield Invalid, None or an empty string.
 */
using System.Collections.Generic;

public static class StatusEffectTypeExtension {
	/// <summary>
	/// Written only in the static constructor; a type without an entry reports Invalid from
	/// getCategory.
	/// </summary>
	private static Dictionary<StatusEffectType, StatusEffectCategory> _categoryTable;
	
	static StatusEffectTypeExtension() {
		// CriticalDown is listed as a Debuff while the other non-element effects before Poison are
		// Buffs; all Resist types are Buffs and all PowerDown and Weakness types are Debuffs.
		_categoryTable = new Dictionary<StatusEffectType, StatusEffectCategory>() {
			{ StatusEffectType.Heal, StatusEffectCategory.Buff },
			{ StatusEffectType.HpUp, StatusEffectCategory.Buff },
			{ StatusEffectType.HpRatioUp, StatusEffectCategory.Buff },
			{ StatusEffectType.Patience, StatusEffectCategory.Buff },
			{ StatusEffectType.Invincible, StatusEffectCategory.Buff },
			{ StatusEffectType.LuckUp, StatusEffectCategory.Buff },
			{ StatusEffectType.CriticalDown, StatusEffectCategory.Debuff },
			{ StatusEffectType.ExpUp, StatusEffectCategory.Buff },
			{ StatusEffectType.MoneyUp, StatusEffectCategory.Buff },
			{ StatusEffectType.ItemDropRateUp, StatusEffectCategory.Buff },
			{ StatusEffectType.Poison, StatusEffectCategory.Debuff },
			{ StatusEffectType.CountStop, StatusEffectCategory.Debuff},
			{ StatusEffectType.ResistFire, StatusEffectCategory.Buff },
			{ StatusEffectType.ResistWater, StatusEffectCategory.Buff },
			{ StatusEffectType.ResistWind, StatusEffectCategory.Buff },
			{ StatusEffectType.ResistLight, StatusEffectCategory.Buff },
			{ StatusEffectType.ResistDark, StatusEffectCategory.Buff },
			{ StatusEffectType.PowerDownFire, StatusEffectCategory.Debuff },
			{ StatusEffectType.PowerDownWater, StatusEffectCategory.Debuff },
			{ StatusEffectType.PowerDownWind, StatusEffectCategory.Debuff },
			{ StatusEffectType.PowerDownLight, StatusEffectCategory.Debuff },
			{ StatusEffectType.PowerDownDark, StatusEffectCategory.Debuff },
			{ StatusEffectType.WeaknessFire, StatusEffectCategory.Debuff },
			{ StatusEffectType.WeaknessWater, StatusEffectCategory.Debuff },
			{ StatusEffectType.WeaknessWind, StatusEffectCategory.Debuff },
			{ StatusEffectType.WeaknessLight, StatusEffectCategory.Debuff },
			{ StatusEffectType.WeaknessDark, StatusEffectCategory.Debuff },
		};
	}
	
	//============================================================
	// 拡張メソッド
	//============================================================
	public static StatusEffectCategory getCategory(this StatusEffectType type) {
		// TryGetValue overwrites this with the default value on a miss, so the explicit Invalid
		// return below is what callers get for unlisted types such as Invalid.
		StatusEffectCategory category = StatusEffectCategory.Invalid;
		
		if (_categoryTable.TryGetValue(type, out category)) {
			return category;
		}
		
		return StatusEffectCategory.Invalid;
	}
	
	/// <summary>
	/// Resist, PowerDown and Weakness of one element all map to the same ElementType, e.g.
	/// WeaknessWind gives Wind; every other type gives None.
	/// </summary>
	public static ElementType getElement(this StatusEffectType type) {
		switch (type) {
		case StatusEffectType.ResistFire:
		case StatusEffectType.PowerDownFire:
		case StatusEffectType.WeaknessFire:
			{
				return ElementType.Fire;
			}
			
		case StatusEffectType.ResistWater:
		case StatusEffectType.PowerDownWater:
		case StatusEffectType.WeaknessWater:
			{
				return ElementType.Water;
			}
			
		case StatusEffectType.ResistWind:
		case StatusEffectType.PowerDownWind:
		case StatusEffectType.WeaknessWind:
			{
				return ElementType.Wind;
			}
			
		case StatusEffectType.ResistLight:
		case StatusEffectType.PowerDownLight:
		case StatusEffectType.WeaknessLight:
			{
				return ElementType.Light;
			}
			
		case StatusEffectType.ResistDark:
		case StatusEffectType.PowerDownDark:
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
	
	public static string getDescription(this StatusEffectType type) {
		// Built on every call, even for types whose text takes no parameters; for those getElement
		// returns None and its name is still looked up.
		Dictionary<string, object> parameters = new Dictionary<string, object>(){
			{ "element", getElement(type).getName() }
		};
		
		switch (type) {
		case StatusEffectType.Heal:
			{
				// Non-element texts skip formatByName, so the parameters are unused for these
				// cases.
				return SingletonGameObject<DataManager>.instance.locale.statusEffect.getTextOrEmpty("heal_description");
			}
			
		case StatusEffectType.HpUp:
			{
				return SingletonGameObject<DataManager>.instance.locale.statusEffect.getTextOrEmpty("hp_up_description");
			}
			
		case StatusEffectType.HpRatioUp:
			{
				return SingletonGameObject<DataManager>.instance.locale.statusEffect.getTextOrEmpty("hp_ratio_up_description");
			}
			
		case StatusEffectType.Patience:
			{
				return SingletonGameObject<DataManager>.instance.locale.statusEffect.getTextOrEmpty("patience_description");
			}
			
		case StatusEffectType.Invincible:
			{
				return SingletonGameObject<DataManager>.instance.locale.statusEffect.getTextOrEmpty("invincible_description");
			}
			
		case StatusEffectType.LuckUp:
			{
				return SingletonGameObject<DataManager>.instance.locale.statusEffect.getTextOrEmpty("luck_up_description");
			}
			
		case StatusEffectType.CriticalDown:
			{
				return SingletonGameObject<DataManager>.instance.locale.statusEffect.getTextOrEmpty("critical_down_description");
			}
			
		case StatusEffectType.ExpUp:
			{
				return SingletonGameObject<DataManager>.instance.locale.statusEffect.getTextOrEmpty("exp_up_description");
			}
			
		case StatusEffectType.MoneyUp:
			{
				return SingletonGameObject<DataManager>.instance.locale.statusEffect.getTextOrEmpty("money_up_description");
			}
			
		case StatusEffectType.ItemDropRateUp:
			{
				return SingletonGameObject<DataManager>.instance.locale.statusEffect.getTextOrEmpty("item_drop_rate_up_description");
			}
			
		case StatusEffectType.Poison:
			{
				return SingletonGameObject<DataManager>.instance.locale.statusEffect.getTextOrEmpty("poison_description");
			}
			
		case StatusEffectType.CountStop:
			{
				return SingletonGameObject<DataManager>.instance.locale.statusEffect.getTextOrEmpty("count_stop_description");
			}
			
		case StatusEffectType.ResistFire:
		case StatusEffectType.ResistWater:
		case StatusEffectType.ResistWind:
		case StatusEffectType.ResistLight:
		case StatusEffectType.ResistDark:
			{
				// The resist text is filled by name from parameters, e.g. ResistFire inserts the
				// name of ElementType.Fire under the element key.
				return SingletonGameObject<DataManager>.instance.locale.statusEffect.getTextOrEmpty("resist_description").formatByName(parameters);
			}
			
		case StatusEffectType.PowerDownFire:
		case StatusEffectType.PowerDownWater:
		case StatusEffectType.PowerDownWind:
		case StatusEffectType.PowerDownLight:
		case StatusEffectType.PowerDownDark:
			{
				// Same substitution for the PowerDown family.
				return SingletonGameObject<DataManager>.instance.locale.statusEffect.getTextOrEmpty("power_down_description").formatByName(parameters);
			}
			
		case StatusEffectType.WeaknessFire:
		case StatusEffectType.WeaknessWater:
		case StatusEffectType.WeaknessWind:
		case StatusEffectType.WeaknessLight:
		case StatusEffectType.WeaknessDark:
			{
				// And for the Weakness family; all three families share the one element parameter.
				return SingletonGameObject<DataManager>.instance.locale.statusEffect.getTextOrEmpty("weakness_description").formatByName(parameters);
			}
			
		default:
			{
				// Types with no text, Invalid included, give an empty string rather than null.
				return string.Empty;
			}
		}
	}
}
