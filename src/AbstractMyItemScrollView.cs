using UnityEngine;
using UnityEngine.UI;

public abstract class AbstractMyItemScrollView<Data, Cell> : AbstractItemScrollView<Data, Cell>
		where Data : class where Cell : AbstractDataCell<Data> {

	/// <summary>
	/// Invalid until a caller assigns the bag or item box.
	/// </summary>
	private ItemRepository		_repository = ItemRepository.Invalid;

	public ItemRepository repository {
		get { return this._repository; }
		set { this._repository = value; }
	}
}
