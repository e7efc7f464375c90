using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Plain list of items shown with common item cells, as the item dialogs use it.
/// </summary>
public class ItemSimpleScrollView : AbstractScrollView<CommonItemCell>
{
  #region Variable
  private List<ItemData> _dataList = new List<ItemData>();
  #endregion

  #region Property
  public IEnumerable<ItemData> dataList
  {
    get
    {
      return _dataList;
    }
  }

  public uint count
  {
    get
    {
      return (uint)_dataList.Count;
    }
  }
  #endregion

  #region Function
  public void addDataRange(IEnumerable<ItemData> items)
  {
    foreach (var item in items)
    {
      _dataList.Add(item);
      addCell(item);
    }
  }

  /// <summary>
  /// Orders the items (stable); null orders them by master id.
  /// </summary>
  public void sort(Comparison<ItemData> comparison = null)
  {
    if (comparison == null)
    {
      comparison = (l, r) =>
        {
          return l.master.id.CompareTo(r.master.id);
        };
    }

    var sorted = _dataList.OrderBy(item => item, Comparer<ItemData>.Create(comparison)).ToList();
    clear();
    addDataRange(sorted);
  }

  public override void clear()
  {
    _dataList.Clear();
    base.clear();
  }
  #endregion

  #region Inherited
  /// <summary>
  /// An unidentified item is shown as unidentified.
  /// </summary>
  private void addCell(ItemData item)
  {
    var cell = addCell();

    if (item.isIdentified)
    {
      cell.setup(new CommonItemCellData(item.master));
    }
    else
    {
      cell.setup(new CommonItemCellData(new UnidentifiedItemLocalData(item.master.key), ItemRepository.Unassigned));
    }
  }
  #endregion
}
