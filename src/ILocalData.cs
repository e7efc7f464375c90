/// <summary>
/// Local data that exposes a read-only dirty flag for callers to check.
/// </summary>
public interface ILocalData {
	bool dirty { get; }
}
