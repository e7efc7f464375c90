/**
 * TutorialQuestEventTypeの拡張.
 */
public static class TutorialQuestEventTypeExtension
{
	//-------------------------------------------------------------------
	// メソッド.
	//-------------------------------------------------------------------
	/**
	 * 吹き出し表情に変換する.
	 */
	public static EmotionType toEmotion(this TutorialQuestEventType type)
	{
		// Each balloon event type maps to the emotion of the same name.
		switch(type)
		{
		case TutorialQuestEventType.Balloon_Surprise:         return EmotionType.Surprise;
		case TutorialQuestEventType.Balloon_Question:         return EmotionType.Question;
		case TutorialQuestEventType.Balloon_SurprisedQuestion: return EmotionType.SurprisedQuestion;
		case TutorialQuestEventType.Balloon_Anger:            return EmotionType.Anger;
		case TutorialQuestEventType.Balloon_Heart:            return EmotionType.Heart;
		case TutorialQuestEventType.Balloon_Shy:              return EmotionType.Shy;
		case TutorialQuestEventType.Balloon_Sweat:            return EmotionType.Sweat;
		case TutorialQuestEventType.Balloon_Foggy:            return EmotionType.Foggy;
		case TutorialQuestEventType.Balloon_Silent:           return EmotionType.Silent;
		// Any other type, including non-balloon types and Invalid, maps to EmotionType.None.
		default: return EmotionType.None;
		}
	}
}
