/*===============================================================================

	状態異常カテゴリー列挙子

	[ StatusEffectCategory.cs ]

===============================================================================*/
public enum StatusEffectCategory
{
	  /// <summary>
	  /// Invalid has value zero, so an unset category is neither Buff nor Debuff.
	  /// </summary>
	  Invalid
	, Buff
	, Debuff
}
