/// <summary>
/// A droppable item together with its drop probability and its unidentified-drop probability.
/// </summary>
public interface IDropItemData {
	uint probability { get; }
	uint unidentifiedProbability { get; }
	ItemMasterData item { get; }
}
