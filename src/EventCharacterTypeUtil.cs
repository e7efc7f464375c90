/**
 * イベント演出キャラクターのユーティリティクラス.
 */
public static class EventCharacterTypeUtil
{
	//-------------------------------------------------------------------
	// インスタンス変数.
	//-------------------------------------------------------------------
	private static EnumParser<EventCharacterType> _parser = new EnumParser<EventCharacterType>();

	//-------------------------------------------------------------------
	// メソッド.
	//-------------------------------------------------------------------
	/**
	 * キャラクター文字列をキャラクターEnum値に変換する.
	 */
	public static EventCharacterType parse(string type)
	{
		// 空の場合はキャラクター無し.
		if(string.IsNullOrEmpty(type)) { return EventCharacterType.None; }

		// 変換して返す.
		return _parser.parse(type);
	}
}
