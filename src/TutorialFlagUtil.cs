/**
 * チュートリアルフラグのユーティリティ.
 */
public static class TutorialFlagUtil
{
	//-------------------------------------------------------------------
	// インスタンス変数.
	//-------------------------------------------------------------------
	private static EnumParser<TutorialFlag> _parser = new EnumParser<TutorialFlag>();
	
	//-------------------------------------------------------------------
	// メソッド.
	//-------------------------------------------------------------------
	/**
	 * フラグ文字列をフラグEnum値に変換する.
	 */
	public static TutorialFlag parse(string type)
	{
		// 空の場合は不正値.
		if(string.IsNullOrEmpty(type)) { return TutorialFlag.Invalid; }
		
		// 変換して返す.
		return _parser.parse(type);
	}
}
