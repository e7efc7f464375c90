/*===============================================================================

	BGMタイプ列挙子

	[ BGMType.cs ]

===============================================================================*/
public enum BGMType {
      /// <summary>
      /// Background music tracks; Invalid means no selection.
      /// </summary>
      Invalid			//!< 無効

	, MainTheme			//!< メインテーマ
	, Ending			//!< エンディング
	, Town1				//!< 街１
	, Town2				//!< 街２
	, WorldMap1			//!< ワールドマップ１
	, WorldMap2			//!< ワールドマップ２
	, Battle1			//!< 戦闘１
	, Battle2			//!< 戦闘２
	, VS_EvilGod		//!< ボス戦（破壊神ヒーリグ）
	, VS_FinalBoss		//!< ボス戦（最終ボス）
	, QuestCompleted	//!< クエスト達成
	, Lose				//!< 敗北
}
