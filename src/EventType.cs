/*===============================================================================

	イベントタイプ列挙子

	[ EventType.cs ]

===============================================================================*/
public enum EventType {
        /// <summary>
        /// Event script commands; Invalid is the default value of the enum.
        /// </summary>
        Invalid				//!< 無効

	,	WaitForSeconds		//!< 指定秒数待つ
	,	Speak				//!< 台詞
	,	SetBackground		//!< 背景画像を背景画像オブジェクトに設定
	,	SetForeground		//!< 背景画像を前景画像オブジェクトに設定
	,	ChangeBGM			//!< BGM切り替え
	,	SetToLeft			//!< 左へ移動
	,	SetToRight			//!< 右へ移動
	,	AppearFromLeft		//!< 左からフェードイン
	,	AppearFromRight		//!< 右からフェードイン
	,	EnterLeft			//!< 左から歩いて入ってくる
	,	EnterRight			//!< 右から歩いて入ってくる
	,	Exit				//!< 退場（立ち絵削除）
	,	Escape				//!< 立ち去る（立ち絵削除）

	,	Balloon_Surprise			//!< 驚き
	,	Balloon_Question			//!< 疑問
	,	Balloon_SurprisedQuestion	//!< 驚き→疑問
	,	Balloon_Anger				//!< 怒り
	,	Balloon_Heart				//!< 心
	,	Balloon_Shy					//!< 照れ
	,	Balloon_Sweat				//!< 汗
	,	Balloon_Foggy				//!< モヤモヤ
	,	Balloon_Silent				//!< サイレント

	,	Animation_Attack			//!< 攻撃
	,	Animation_Jump				//!< 特殊ジャンプ（ジャンプして外にいったりこうかとん）
	,	Animation_JumpShort			//!< 短距離ジャンプ
	,	Animation_JumpEvent			//!< POI用ジャンプ
	,	Animation_Back				//!< 振り向く
	,	Animation_Shake				//!< 震える
	,	Animation_RoundTrip			//!< 往復

	,	Animation_MissAttack		//!< 攻撃ミス
	,	Animation_MissMagic			//!< 魔法ミス

	,	Infomation				//!< 情報（旧ヒント）
	,	SkipSpawnEnemy			//!< 敵のスポーンスキップ
	,	Reset					//!< リセット
	,	Ending					//!< エンディング
}
