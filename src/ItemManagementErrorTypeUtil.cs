using System.Collections.Generic;

/// <summary>
/// アイテム管理エラーのユーティリティ
/// </summary>
public static class ItemManagementErrorTypeUtil
{
	/// <summary>
	/// Null when the list is empty; otherwise the Error locale text of each error, one per line.
	/// The texts are the same for the bag and the box.
	/// </summary>
	public static string toMessage(List<ItemManagementErrorType> errors, ItemRepository repository)
	{
		if(errors.Count == 0)
		{
			return null;
		}

		var locale = SingletonGameObject<DataManager>.instance.locale;
		var messages = new List<string>();
		foreach(var error in errors)
		{
			messages.Add(locale.error.getTextOrEmpty(toKey(error)));
		}
		return string.Join("\n", messages.ToArray());
	}

	/// <summary>
	/// Error locale key of one error.
	/// </summary>
	private static string toKey(ItemManagementErrorType error)
	{
		switch(error)
		{
			case ItemManagementErrorType.CostOver:
				return "item_management_cost_over";

			case ItemManagementErrorType.CapacityOver:
				return "item_management_capacity_over";

			case ItemManagementErrorType.SameItemCountOver:
				return "item_management_same_item_count_over";

			default:
				return "item_management_unknown";
		}
	}
}
