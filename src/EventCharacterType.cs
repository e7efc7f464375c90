/*===============================================================================

	イベント演出キャラクター列挙子

	[ EventCharacterType.cs ]

===============================================================================*/
public enum EventCharacterType {
		/// <summary>
		/// Characters that can appear in event scenes; None is a placeholder entry and Enemy is the
		/// generic enemy slot.
		/// </summary>
		None			//!< ダミー

		, Player		//!< 主人公
		, Heroine		//!< ルナ(漫才中)
		, HeroineSign	//!< ルナ(漫才中@SignList想定)
		, Shop			//!< アカメ
		, Identifier	//!< 鑑定屋
		, Inn			//!< ミャース
		, President		//!< 会長
		, Boss_Fire	//!< ファイヤー
		, Boss_Water	//!< ウォーター
		, Boss_Wind		//!< ウィンド
		, Boss_Light	//!< ライト
		, Boss_Dark	//!< ダーク
		, EvilGod		//!< 破壊神ヒーリグ・ヒリク
		, Zirry			//!< ジリー
		, Gris			//!< グリス
		, Blanc			//!< ブラン
	, MYC_Midori	//!< マイシークレット：みどり
	, MYC_Aoi		//!< マイシークレット：あおい
	, MYC_Kuro		//!< マイシークレット：くろ
	, MYC_Shiro		//!< マイシークレット：しろ
		, Enemy			//!< 敵キャラ
}
