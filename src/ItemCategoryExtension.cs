/*
 * Maps each item category to display text by looking up a fixed key in the system locale, one key
 * per category.
 */
using UnityEngine;

/// <summary>
/// アイテムカテゴリのエクステンション.
/// </summary>
public static class ItemCategoryExtension {

	/// <summary>
	/// 名称を取得します.
	/// </summary>
	/// <returns>The name.</returns>
	/// <param name="category">Category.</param>
	public static string getName(this ItemCategory category) {
		// Each listed category reads its own item_category key from the DataManager singleton at
		// call time, so the text follows whichever locale is loaded then.
		switch (category) {
		case ItemCategory.Support:		return SingletonGameObject<DataManager>.instance.locale.system.getTextOrEmpty("item_category_support");
		case ItemCategory.Attack:		return SingletonGameObject<DataManager>.instance.locale.system.getTextOrEmpty("item_category_attack");
		case ItemCategory.Interference:	return SingletonGameObject<DataManager>.instance.locale.system.getTextOrEmpty("item_category_interference");
		case ItemCategory.Accessory:	return SingletonGameObject<DataManager>.instance.locale.system.getTextOrEmpty("item_category_accessory");
		case ItemCategory.Unidentified:	return SingletonGameObject<DataManager>.instance.locale.system.getTextOrEmpty("item_category_unidentified");
		case ItemCategory.Special:		return SingletonGameObject<DataManager>.instance.locale.system.getTextOrEmpty("item_category_special");
		// Covers ItemCategory.Invalid, which getCategory returns for unmapped types such as Dummy,
		// so those items get an empty name.
		default: return string.Empty;
		}
	}
}
