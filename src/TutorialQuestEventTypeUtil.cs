using System;

/**
 * TutorialQuestEventTypeのユーティリティクラス.
 */
public static class TutorialQuestEventTypeUtil
{
	//-------------------------------------------------------------------
	// インスタンス変数.
	//-------------------------------------------------------------------
	private static EnumParser<TutorialQuestEventType> _parser = new EnumParser<TutorialQuestEventType>();

	//-------------------------------------------------------------------
	// メソッド.
	//-------------------------------------------------------------------
	/**
	 * TutorialQuestEventType文字列をTutorialQuestEventType値に変換する.
	 */
	public static TutorialQuestEventType parse(string type)
	{
		// 空の場合は不正値.
		if(String.IsNullOrEmpty(type)) { return TutorialQuestEventType.Invalid; }
		
		// 変換して返す.
		return _parser.parse(type);
	}
}
