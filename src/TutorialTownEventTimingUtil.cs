using System;

/**
 * TutorialTownEventTimingのユーティリティクラス.
 */
public static class TutorialTownEventTimingUtil
{
	//-------------------------------------------------------------------
	// インスタンス変数.
	//-------------------------------------------------------------------
	private static EnumParser<TutorialTownEventTiming> _parser = new EnumParser<TutorialTownEventTiming>();
	
	//-------------------------------------------------------------------
	// メソッド.
	//-------------------------------------------------------------------
	/**
	 * TutorialTownEventTiming文字列をTutorialTownEventTiming値に変換する.
	 */
	public static TutorialTownEventTiming parse(string type)
	{
		// 空の場合は不正値.
		if(String.IsNullOrEmpty(type)) { return TutorialTownEventTiming.Invalid; }
		
		// 変換して返す.
		return _parser.parse(type);
	}
}
