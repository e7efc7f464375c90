/*===============================================================================

	感情タイプ列挙子

	[ EmotionType.cs ]

===============================================================================*/
public enum EmotionType {
	  /// <summary>
	  /// Order matches the Balloon_* entries in EventType and TutorialQuestEventType.
	  /// </summary>
	  None				//!< なし
	, Surprise			//!< 驚き
	, Question			//!< 疑問
	, SurprisedQuestion	//!< 驚き→疑問
	, Anger				//!< 怒り
	, Heart				//!< 心
	, Shy				//!< 照れ
	, Sweat				//!< 汗
	, Foggy				//!< モヤモヤ
	, Silent			//!< サイレント
}
