using System;

/**
 * TutorialQuestEventTimingのユーティリティクラス.
 */
public static class TutorialQuestEventTimingUtil
{
	//-------------------------------------------------------------------
	// インスタンス変数.
	//-------------------------------------------------------------------
	private static EnumParser<TutorialQuestEventTiming> _parser = new EnumParser<TutorialQuestEventTiming>();

	//-------------------------------------------------------------------
	// メソッド.
	//-------------------------------------------------------------------
	/**
	 * TutorialQuestEventTiming文字列をTutorialQuestEventTiming値に変換する.
	 */
	public static TutorialQuestEventTiming parse(string type)
	{
		// 空の場合は不正値.
		if(String.IsNullOrEmpty(type)) { return TutorialQuestEventTiming.Invalid; }
		
		// 変換して返す.
		return _parser.parse(type);
	}
}
