/**
 * イベントタイプのユーティリティクラス.
 */
public static class EventTypeUtil
{
	//-------------------------------------------------------------------
	// インスタンス変数.
	//-------------------------------------------------------------------
	private static EnumParser<EventType> _parser = new EnumParser<EventType>();

	//-------------------------------------------------------------------
	// メソッド.
	//-------------------------------------------------------------------
	/**
	 * イベントタイプ文字列をイベントタイプEnum値に変換する.
	 */
	public static EventType parse(string type)
	{
		// 空の場合は不正値.
		if(string.IsNullOrEmpty(type)) { return EventType.Invalid; }

		// 変換して返す.
		return _parser.parse(type);
	}
}
