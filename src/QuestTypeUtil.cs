/**
 * クエストの種別のユーティリティクラス.
 */
public static class QuestTypeUtil
{
	//-------------------------------------------------------------------
	// インスタンス変数.
	//-------------------------------------------------------------------
	private static EnumParser<QuestType> _parser = new EnumParser<QuestType>();

	//-------------------------------------------------------------------
	// メソッド.
	//-------------------------------------------------------------------
	/**
	 * クエスト種別文字列をクエスト種別Enum値に変換する.
	 */
	public static QuestType parse(string type)
	{
		// 空の場合はNormal.
		if(string.IsNullOrEmpty(type)) { return QuestType.Normal; }
		
		// 変換して返す.
		return _parser.parse(type);
	}
}
