public enum TutorialTownEventTiming
{
	/// <summary>
	/// Town tutorial triggers; End marks completion.
	/// </summary>
	Invalid,
	FirstVisit,			//!< 最初に街に来た
	FirstOffice,		//!< 最初に自室に来た
	FirstInn,			//!< 最初に宿に来た
	FirstShop,			//!< 最初に道具屋に来た
	End,				//!< チュートリアル全ての終わり
}
