using System;

/**
 * TutorialTownEventTypeのユーティリティクラス.
 */
public static class TutorialTownEventTypeUtil
{
	//-------------------------------------------------------------------
	// インスタンス変数.
	//-------------------------------------------------------------------
	private static EnumParser<TutorialTownEventType> _parser = new EnumParser<TutorialTownEventType>();
	
	//-------------------------------------------------------------------
	// メソッド.
	//-------------------------------------------------------------------
	/**
	 * TutorialTownEventType文字列をTutorialTownEventType値に変換する.
	 */
	public static TutorialTownEventType parse(string type)
	{
		// 空の場合は不正値.
		if(String.IsNullOrEmpty(type)) { return TutorialTownEventType.Invalid; }
		
		// 変換して返す.
		return _parser.parse(type);
	}
}
