/// <summary>
/// Cell bound to one data object: setup stores the object and then calls the virtual refresh hook,
/// which does nothing here, while index is a freely settable slot.
/// </summary>
public abstract class AbstractDataCell<Data> : AbstractCell where Data : class
{
  #region Property
  public Data data
  {
    get
    {
      return _data;
    }
  }

  public int index
  {
    get
    {
      return _index;
    }

    set
    {
      _index = value;
    }
  }
  #endregion

  #region Variable
  private Data _data;
  private int _index = 0;
  #endregion

  #region Function
  public virtual void setup(Data data)
  {
    _data = data;
    refresh();
  }

  public virtual void refresh()
  {}
  #endregion
}
