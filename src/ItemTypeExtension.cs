/// <summary>
/// アイテムタイプのエクステンション.
/// </summary>
public static class ItemTypeExtension {

	/// <summary>
	/// アイテム種別に対するアイテムカテゴリを取得します.
	/// </summary>
	/// <returns>The category.</returns>
	/// <param name="type">Type.</param>
	public static ItemCategory getCategory(this ItemType type) {
		// The category chosen here drives AbstractItem.category and, through
		// ItemCategoryExtension.getName, the category label shown for an item.
		switch(type) {
			// 攻撃
		case ItemType.Wait:
		// Wait and Kill are listed apart from the attack items below but return the same Attack
		// category.
		case ItemType.Kill:
			return ItemCategory.Attack;
			// 支援
		case ItemType.Heal:
		case ItemType.HealRatio:
		case ItemType.HealStatusEffect:
		case ItemType.HpUp:
		case ItemType.HpRatioUp:
		case ItemType.Patience:
		case ItemType.Invincible:
		case ItemType.ResistElement:
		case ItemType.LuckUp:
		case ItemType.Barrier:
		case ItemType.BarrierHeal:
		case ItemType.ExpUp:
		case ItemType.MoneyUp:
		case ItemType.ItemDropRateUp:
		case ItemType.CurePoison:
			return ItemCategory.Support;
			// 攻撃
		case ItemType.Attack:
		case ItemType.AttackRatio:
		case ItemType.Poison:
			return ItemCategory.Attack;
			// 妨害
		case ItemType.PowerDownElement:
		case ItemType.WeaknessElement:
		case ItemType.CountUp:
		case ItemType.CountDown:
		case ItemType.CountStop:
		case ItemType.CriticalDown:
			return ItemCategory.Interference;
			// 装飾品
		case ItemType.Passive_HpUp:
		case ItemType.Passive_Barrier:
		case ItemType.Passive_LuckUp:
		case ItemType.Passive_ResistElement:
		case ItemType.Passive_ResistAllElement:
		case ItemType.Passive_ExpUp:
		case ItemType.Passive_MoneyUp:
		case ItemType.Passive_ItemDropRateUp:
			return ItemCategory.Accessory;
			// 未識別
		case ItemType.Unidentified:
			return ItemCategory.Unidentified;
			// 特殊
		case ItemType.BagCapacity:
			return ItemCategory.Special;
		// Invalid, Dummy and any type without a case map to Invalid, for which getName returns an
		// empty string.
		default:
			return ItemCategory.Invalid;
		}
	}
}
