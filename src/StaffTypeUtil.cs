/**
 * スタッフカテゴリーのユーティリティクラス.
 */
public static class StaffTypeUtil
{
	//-------------------------------------------------------------------
	// インスタンス変数.
	//-------------------------------------------------------------------
	private static EnumParser<StaffType> _parser = new EnumParser<StaffType>();

	//-------------------------------------------------------------------
	// メソッド.
	//-------------------------------------------------------------------
	/**
	 * カテゴリー文字列をカテゴリーEnum値に変換する.
	 */
	public static StaffType parse(string type)
	{
		// 空の場合は不正値.
		if(string.IsNullOrEmpty(type)) { return StaffType.Invalid; }
		
		// 変換して返す.
		return _parser.parse(type);
	}
}
