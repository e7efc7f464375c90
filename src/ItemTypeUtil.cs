/// <summary>
/// アイテム種別のユーティリティ.
/// </summary>
public static class ItemTypeUtil {

	/// <summary>
	/// One shared parser for all calls.
	/// </summary>
	private static EnumParser<ItemType> _parser = new EnumParser<ItemType>();

	/// <summary>
	/// 文字列からItemTypeをパースして返します.
	/// 失敗した場合は、ItemType.Invalidを返します.
	/// </summary>
	public static ItemType parse(string type) {
		return _parser.parse(type);
	}
}
