/// <summary>
/// Data scroll view with an item category: each category change resets the scroll position, but the
/// cells are rebuilt through refresh only when the category differs from the stored one.
/// </summary>
public abstract class AbstractItemScrollView<Data, Cell> : AbstractSavingScrollView<Data, Cell>, IItemScrollView where Data : class where Cell : AbstractDataCell<Data>
{
  #region Variable
  private ItemCategory _category;
  #endregion

  #region Property
  public ItemCategory category
  {
    get
    {
      return _category;
    }

    set
    {
      _category = value;
    }
  }
  #endregion

  #region Function
  #region IItemScrollView
  public virtual void onChangeCategory(ItemCategory category)
  {
    reposition();

    if (category != _category)
    {
      _category = category;
      refresh();
    }
  }
  #endregion
  #endregion
}
