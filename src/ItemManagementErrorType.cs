/// <summary>
/// Reasons why adding an item can fail.
/// </summary>
public enum ItemManagementErrorType {
	Unknown,			// 未定義
	CostOver,			// コスト上限を超えている
	CapacityOver,		// 所持数上限を超えている
	SameItemCountOver,	// 同一アイテム所持数上限を超えている
}
