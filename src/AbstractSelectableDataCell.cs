/// <summary>
/// Selectable cell whose selection is kept in its data: selecting writes data.selected before the
/// select events fire, and refresh selects the cell as its data says. Its parts are built on Awake
/// and torn down on destroy through onConstructUI and onDestructUI.
/// </summary>
public abstract class AbstractSelectableDataCell<Data> : AbstractDataCell<Data> where Data : class, ISelectableData
{
  #region Function
  public override void select(bool selected, bool callTrigger = true)
  {
    if (selectable && data != null)
    {
      data.selected = selected;
    }

    base.select(selected, callTrigger);
  }

  public override void refresh()
  {
    base.refresh();

    if (data != null)
    {
      select(data.selected, false);
    }
  }
  #endregion

  #region Inherited
  protected override void Awake()
  {
    base.Awake();

    selectable = true;
    onConstructUI();
  }

  protected virtual void OnDestroy()
  {
    onDestructUI();
  }

  /// <summary>
  /// 部品を構築する.
  /// </summary>
  protected virtual void onConstructUI()
  {}

  /// <summary>
  /// 部品を破棄する.
  /// </summary>
  protected virtual void onDestructUI()
  {}
  #endregion
}
