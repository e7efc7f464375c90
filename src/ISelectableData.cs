/// <summary>
/// Data that keeps whether its cell is selected, so the selection survives rebuilt cells.
/// </summary>
public interface ISelectableData {
	bool selected { get; set; }
}
