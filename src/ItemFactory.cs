using UnityEngine;

/// <summary>
/// アイテムの生成を担当するユーティリティ.
/// </summary>
public static class ItemFactory {

	/// <summary>
	/// 主キーに対するアイテムマスタを取得します.
	/// 情報がない場合はnullを返します.
	/// </summary>
	/// <returns>The master data.</returns>
	public static ItemMasterData getMasterData(string key) {
		// Null and empty keys skip the dictionary lookup and return null directly.
		if (string.IsNullOrEmpty(key)) {
			return null;
		}
		ItemMasterData master = null;
		// TryGetValue avoids an exception for keys absent from master data; callers must handle
		// null.
		if (SingletonGameObject<DataManager>.instance.items.TryGetValue(key, out master)) {
			return master;
		}
		return null;
	}

	/// <summary>
	/// ItemDataから生成します.
	/// </summary>
	/// <returns>Item.</returns>
	/// <param name="data">Data.</param>
	public static AbstractItem createItem(ItemData data) {
		DebugUtil.assert(data != null, "data is null.");

		// Identification state, not the master type, decides the class: an unidentified item
		// always becomes UnidentifiedItem whatever its master type.
		if (data.isIdentified) {
			return createIdentifiedItem(data.master);
		} else {
			return createUnidentifiedItem(data.master);
		}
	}

	/// <summary>
	/// 識別済アイテムを生成します.
	/// </summary>
	/// <returns>The identified item.</returns>
	/// <param name="data">Data.</param>
	public static AbstractItem createIdentifiedItem(ItemMasterData data) {
		DebugUtil.assert(data != null, "data is null.");

		// Every type added to ItemType that can come from master data needs a case here, or
		// creation asserts and returns null.
		switch (data.type) {
			// ステータス道具
		case ItemType.Heal:				return new HealItem(data);
		case ItemType.HealRatio:		return new HealRatioItem(data);
		case ItemType.HealStatusEffect:	return new HealStatusEffectItem(data);
		case ItemType.HpUp:				return new HpUpItem(data);
		case ItemType.HpRatioUp:		return new HpRatioUpItem(data);
		case ItemType.Patience:			return new PatienceItem(data);
		case ItemType.Invincible:		return new InvincibleItem(data);
		case ItemType.ResistElement:	return new ResistElementItem(data);
		case ItemType.LuckUp:			return new LuckUpItem(data);
		case ItemType.Barrier:			return new BarrierItem(data);
		case ItemType.BarrierHeal:		return new BarrierHealItem(data);
		case ItemType.ExpUp:			return new ExpUpItem(data);
		case ItemType.MoneyUp:			return new MoneyUpItem(data);
		case ItemType.ItemDropRateUp:	return new ItemDropRateUpItem(data);
		case ItemType.CurePoison:		return new CurePoisonItem(data);
			// 攻撃妨害道具
		case ItemType.Attack:			return new AttackItem(data);
		case ItemType.AttackRatio:		return new AttackRatioItem(data);
		case ItemType.Poison:			return new PoisonItem(data);
		case ItemType.PowerDownElement:	return new PowerDownElementItem(data);
		case ItemType.WeaknessElement:	return new WeaknessElementItem(data);
		case ItemType.CountUp:			return new CountUpItem(data);
		case ItemType.CountDown:		return new CountDownItem(data);
		case ItemType.CountStop:		return new CountStopItem(data);
		case ItemType.CriticalDown:		return new CriticalDownItem(data);
			// 装飾品
		case ItemType.Passive_HpUp:				return new HpUpAccessoryItem(data);
		case ItemType.Passive_Barrier:			return new BarrierAccessoryItem(data);
		case ItemType.Passive_LuckUp:			return new LuckUpAccessoryItem(data);
		case ItemType.Passive_ResistElement:	return new ResistElementAccessoryItem(data);
		case ItemType.Passive_ResistAllElement:	return new ResistAllElementAccessoryItem(data);
		case ItemType.Passive_ExpUp:			return new ExpUpAccessoryItem(data);
		case ItemType.Passive_MoneyUp:			return new MoneyUpAccessoryItem(data);
		case ItemType.Passive_ItemDropRateUp:	return new ItemDropRateUpAccessoryItem(data);
			// 特殊道具
		case ItemType.BagCapacity:				return new BagCapacityItem(data);
		// In builds where the assert does not stop execution, callers receive null.
		default:
			DebugUtil.assert(false, "Unexpected Type: " + data.type);
			return null;
		}
	}

	/// <summary>
	/// 未識別アイテムを生成します.
	/// </summary>
	/// <returns>The undentified item.</returns>
	/// <param name="data">Data.</param>
	public static AbstractItem createUnidentifiedItem(UnidentifiedItemLocalData data) {
		DebugUtil.assert(data != null, "data is null.");

		return createUnidentifiedItem(data.master);
	}

	/// <summary>
	/// 未識別アイテムを生成します.
	/// </summary>
	/// <returns>The undentified item.</returns>
	/// <param name="data">Data.</param>
	public static AbstractItem createUnidentifiedItem(ItemMasterData data) {
		// The master is kept as given so the real item can be built from it once identified.
		DebugUtil.assert(data != null, "data is null.");

		return new UnidentifiedItem(data);
	}
}
