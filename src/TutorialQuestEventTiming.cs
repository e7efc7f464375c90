public enum TutorialQuestEventTiming
{
	  /// <summary>
	  /// Tutorial trigger points; entries ending in _2 fire after the battle with the same number.
	  /// </summary>
	  Invalid
	, Opening				//!< 序章開始
	, FirstEncounter		//!< 最初のエンカウント
	, AfterFirstFight		//!< 最初の戦闘後
	, AfterFirstMagick		//!< 最初の魔術行使後
	, FirstLose				//!< 最初の敗北

	//010_探索
	, Quest1_Battle1		//!< 【010_探索】最初の戦闘前
	, Quest1_Battle1_2		//!< 【010_探索】最初の戦闘後
	, Quest1_Battle2		//!< 【010_探索】2回目の戦闘前
	, Quest1_Battle2_2		//!< 【010_探索】2回目の戦闘後
	, Quest1_Battle3		//!< 【010_探索】3回目の戦闘前
	, Quest1_Battle3_2		//!< 【010_探索】3回目の戦闘後

	//020_ゴブリン
	, Quest2_Battle1		//!< 【020_ゴブリン】最初の戦闘前
	, Quest2_Battle1_2		//!< 【020_ゴブリン】最初の戦闘後
	, Quest2_Battle2		//!< 【020_ゴブリン】2回目の戦闘前
	, Quest2_Battle2_2		//!< 【020_ゴブリン】2回目の戦闘後
	, Quest2_Battle3		//!< 【020_ゴブリン】3回目の戦闘前
	, Quest2_Battle3_2		//!< 【020_ゴブリン】3回目の戦闘後

	//030_初ドラゴン
	, Quest3_Battle1		//!< 【030_初ドラゴン】最初の戦闘前
	, Quest3_Battle1_2		//!< 【030_初ドラゴン】最初の戦闘後
	, Quest3_Battle2		//!< 【030_初ドラゴン】2回目の戦闘前
	, Quest3_Battle2_2		//!< 【030_初ドラゴン】2回目の戦闘後
	, Quest3_Battle3		//!< 【030_初ドラゴン】3回目の戦闘前
	, Quest3_Battle3_2		//!< 【030_初ドラゴン】3回目の戦闘後
	, Quest3_Battle4		//!< 【030_初ドラゴン】4回目の戦闘前
	, Quest3_Battle4_2		//!< 【030_初ドラゴン】4回目の戦闘後


	//オーブクエスト開始時
	, QuestOrb_Battle1		//!< 【お使いクエスト】戦闘前
	, QuestOrb_Battle1_Win	//!< 【お使いクエスト】1戦目勝利後
	, QuestOrb_Battle2		//!< 【お使いクエスト】2戦目後
	, QuestOrb_Battle3		//!< 【お使いクエスト】3戦目前
	, QuestOrb_Battle4		//!< 【お使いクエスト】4戦目前
	, QuestOrb_Battle5		//!< 【お使いクエスト】5戦目前
	, QuestOrb_Battle6		//!< 【お使いクエスト】6戦目前
	, QuestOrb_Battle6_2	//!< 【お使いクエスト】6戦目2
	, QuestOrb_Battle6_3	//!< 【お使いクエスト】6戦目3
	, QuestOrb_Battle6_4	//!< 【お使いクエスト】6戦目4
	, QuestOrb_Battle6_5	//!< 【お使いクエスト】6戦目5魔神戦
}
