/**
 * ダンジョン種別のユーティリティクラス.
 */
public static class DungeonTypeUtil
{
	//-------------------------------------------------------------------
	// インスタンス変数.
	//-------------------------------------------------------------------
	private static EnumParser<DungeonType> _parser = new EnumParser<DungeonType>();

	//-------------------------------------------------------------------
	// メソッド.
	//-------------------------------------------------------------------
	/**
	 * ダンジョン種別文字列をダンジョン種別Enum値に変換する.
	 */
	public static DungeonType parse(string type)
	{
		// 空の場合はNormal.
		if(string.IsNullOrEmpty(type)) { return DungeonType.Normal; }

		// 変換して返す.
		return _parser.parse(type);
	}

	/**
	 * 追加ダンジョンかどうか.
	 */
	public static bool isExtra(this DungeonType type)
	{
		// Every value other than Normal counts as extra, including any value that getProductKey
		// does not list.
		return type != DungeonType.Normal;
	}

	/**
	 * 追加ダンジョンのプロダクトキーを取得する（通常ダンジョンはnull）.
	 */
	public static string getProductKey(this DungeonType type)
	{
		// Only Extra_1 to Extra_4 map to a product key. Normal, and any other value, return null,
		// so callers must check for null before using the key.
		switch(type)
		{
			case DungeonType.Extra_1: return IAPProducts.QuestEx_1;
			case DungeonType.Extra_2: return IAPProducts.QuestEx_2;
			case DungeonType.Extra_3: return IAPProducts.QuestEx_3;
			case DungeonType.Extra_4: return IAPProducts.QuestEx_4;
			default: return null;
		}
	}
}
