/*===============================================================================

	カーブタイプ列挙子

	[ CurveType.cs ]

===============================================================================*/
public enum CurveType
{
      /// <summary>
      /// Linear is the first member and has value zero, so an unset CurveType field means Linear.
      /// </summary>
      Linear			//!< 線形
	, QuadraticIn		//!< 二次曲線イン
	, QuadraticOut		//!< 二次曲線アウト
}
