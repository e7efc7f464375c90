/*===============================================================================

	パスタイプ列挙子

	[ PathType.cs ]

===============================================================================*/
public enum PathType {
	/// <summary>
	/// Default has value zero, so an uninitialized PathType field selects Default rather than Raw.
	/// </summary>
	Default,
	Raw,
	Internal,	//!< app_home直下
	External	//!< streaming直下
}
