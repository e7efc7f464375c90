/*===============================================================================

	属性タイプ列挙子

	[ ElementType.cs ]

===============================================================================*/
public enum ElementType {
	  /// <summary>
	  /// None is the first value, so a default value means no element.
	  /// </summary>
	  None		//!< 無属性
	, Fire		//!< 火属性
	, Water		//!< 水属性
	, Wind		//!< 風属性
	, Light		//!< 光属性
	, Dark		//!< 闇属性
}
