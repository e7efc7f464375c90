using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Scroll view whose data can be added without building cells at once: data added as dirty gets
/// its cells on the next updateContents or refresh. Cells show their data's state, so data can be
/// changed directly and shown with updateContents.
/// </summary>
public abstract class AbstractSavingScrollView<Data, Cell> : AbstractScrollView<Data, Cell> where Data : class where Cell : AbstractDataCell<Data>
{
  #region Variable
  /// <summary>
  /// True while data waits for its cells.
  /// </summary>
  private bool _dirty = false;

  /// <summary>
  /// True while data is being stored without a cell.
  /// </summary>
  private bool _storing = false;
  #endregion

  #region Function
  /// <summary>
  /// With dirty, only stores the data; its cell is made by the next updateContents.
  /// </summary>
  public virtual void addData(Data data, bool dirty)
  {
    if (!dirty)
    {
      addData(data);
      return;
    }

    _dirty = true;
    _storing = true;
    addData(data);
    _storing = false;
  }

  /// <summary>
  /// With restack, the remaining cells are renumbered at once; without, at the next
  /// updateContents.
  /// </summary>
  public virtual void removeData(Data data, bool restack)
  {
    removeData(data);

    if (restack)
    {
      restackCells();
    }
  }

  /// <summary>
  /// Orders the data (stable; null keeps the current order) and rebuilds the cells unless data
  /// still waits for them.
  /// </summary>
  public virtual void sort(Comparison<Data> comparison = null)
  {
    var sorted = new List<Data>(dataList);
    if (comparison != null)
    {
      sorted = sorted.OrderBy(data => data, Comparer<Data>.Create(comparison)).ToList();
    }

    var dirty = _dirty;
    clear();
    foreach (var data in sorted)
    {
      addData(data, true);
    }

    if (!dirty)
    {
      refresh();
    }
  }

  /// <summary>
  /// Builds the cells of data added as dirty, then shows every cell's data again.
  /// </summary>
  public virtual void updateContents()
  {
    if (_dirty)
    {
      refresh();
      return;
    }

    foreach (var cell in cells)
    {
      cell.refresh();
    }

    restackCells();
  }

  public override void refresh()
  {
    _dirty = false;
    base.refresh();
    restackCells();
  }

  public override void clear()
  {
    _dirty = false;
    base.clear();
  }
  #endregion

  #region Inherited
  protected override Cell addCell(Data data)
  {
    if (_storing)
    {
      return null;
    }

    return base.addCell(data);
  }

  /// <summary>
  /// Numbers the cells in order and puts them in that order under the content.
  /// </summary>
  private void restackCells()
  {
    var index = 0;
    foreach (var cell in cells)
    {
      cell.index = index;
      cell.transform.SetSiblingIndex(index);
      ++index;
    }
  }
  #endregion
}
