/// <summary>
/// Tutorial script commands, mostly mirroring the entries in EventType.
/// </summary>
public enum TutorialQuestEventType
{
	Invalid,				//!< 無効

	WaitForSeconds,			//!< 指定秒数待つ
	Speak,					//!< 台詞
	ChangeBGM,				//!< BGM切り替え
	Appear,					//!< プレイヤー出現
	LimitItems,				//!< アイテム制限

	Balloon_Surprise,		//!< 驚き
	Balloon_Question,		//!< 疑問
	Balloon_SurprisedQuestion,	//!< 驚き→疑問
	Balloon_Anger,			//!< 怒り
	Balloon_Heart,			//!< 心
	Balloon_Shy,			//!< 照れ
	Balloon_Sweat,			//!< 汗
	Balloon_Foggy,			//!< モヤモヤ
	Balloon_Silent,			//!< サイレント

	Animation_Attack,			//!< 攻撃
	Animation_Jump,				//!< 特殊ジャンプ（ジャンプして外にいったりこうかとん）
	Animation_JumpShort,		//!< 短距離ジャンプ
	Animation_JumpEvent,		//!< POI用ジャンプ
	Animation_Back,				//!< 振り向く
	Animation_Shake,			//!< 震える
	Animation_RoundTrip,		//!< 往復

	Animation_MissAttack,		//!< 攻撃ミス
	Animation_MissMagic,		//!< 魔法ミス

	ShowHelp,				//!< ヘルプ表示
	Infomation,				//!< 情報（旧ヒント）
	Treasure,				//!< 宝箱
	QuestEvent,				//!< クエスト終了その他の演出
}
