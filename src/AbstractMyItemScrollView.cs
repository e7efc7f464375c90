using UnityEngine;
using UnityEngine.UI;

public abstract class AbstractMyItemScrollView<Data, Cell> : AbstractItemScrollView<Data, Cell>
		where Data : class where Cell : AbstractDataCell<Data> {

	/// <summary>
	/// Unassigned until a caller assigns the bag or item box.
	/// </summary>
	private ItemRepository		_repository = ItemRepository.Unassigned;

	public ItemRepository repository {
		get { return this._repository; }
		set { this._repository = value; }
	}
}
