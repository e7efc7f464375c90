/// <summary>
/// Holds one owned item's local data together with where it is kept and a selected count; the item
/// is fixed at construction, while the repository and the count stay settable, starting at
/// Unassigned and 0.
/// </summary>
public class MyItemData{
    //所持アイテムのローカルクラス
    AbstractItemLocalData _item = null;
    //所持場所
    ItemRepository _repository = ItemRepository.Unassigned;
    //使用枚数
    uint _selectedCount = 0;

    public MyItemData () {
    }

    public MyItemData(AbstractItemLocalData item, ItemRepository repository = ItemRepository.Unassigned) {
        _item = item;
        _repository = repository;
    }

    public AbstractItemLocalData item {
        get { return _item; }
    }

    public ItemRepository repository {
        get { return _repository;}
        set { _repository = value;}
    }

    public uint selectedCount {
        get { return _selectedCount;}
        set { _selectedCount = value;}
    }
}
