/*===============================================================================

	アイテムカテゴリー

	[ ItemCategory.cs ]

===============================================================================*/
public enum ItemCategory {
	  /// <summary>
	  /// Invalid is the first member and has value zero, so an uninitialized ItemCategory reads as
	  /// Invalid.
	  /// </summary>
	  Invalid
	, Support
	, Attack
	, Interference
	, Accessory
	, Unidentified
	, Special
}
