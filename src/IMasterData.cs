/// <summary>
/// Marker for every master-data row class.
/// </summary>
public interface IMasterData {
}
