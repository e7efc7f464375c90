/// <summary>
/// Lets an item scroll view respond when the selected item category changes.
/// </summary>
public interface IItemScrollView {
	void onChangeCategory(ItemCategory category);
}
