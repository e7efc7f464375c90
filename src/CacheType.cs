/// <summary>
/// Storage location for cached data.
/// </summary>
public enum CacheType
{
	Internal,		//!< 内部ストレージ
	External,		//!< 外部ストレージ
}
