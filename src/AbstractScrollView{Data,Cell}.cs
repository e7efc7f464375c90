/*
 * Data-driven scroll view: it keeps every data item added, in order, and shows a cell only for
 * items that match accepts. refresh rebuilds all cells from the full list, so a subclass can
 * change match and call refresh to filter. Cells are created through addCell(Data), which binds
 * the data and raises actionOnRefreshCell; the parameterless addCell only logs an error and
 * returns null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class AbstractScrollView<Data, Cell> : AbstractScrollView<Cell> where Data : class where Cell : AbstractDataCell<Data>
{
  #region Variable
  private LinkedList<Data> _dataList = new LinkedList<Data>();

  private Action<Cell, Data> _actionOnRefreshCell = (Cell cell, Data data) => {};
  #endregion

  #region Event
  public event Action<Cell, Data> actionOnRefreshCell
  {
    add
    {
      _actionOnRefreshCell += value;
    }

    remove
    {
      _actionOnRefreshCell -= value;
    }
  }
  #endregion

  #region Property
  public IEnumerable<Data> dataList
  {
    get
    {
      return _dataList;
    }
  }

  public bool hasData
  {
    get
    {
      return _dataList.Count > 0;
    }
  }

  public uint count
  {
    get
    {
      return (uint)_dataList.Count;
    }
  }

  public Data firstData
  {
    get
    {
      return hasData ? _dataList.First.Value : null;
    }
  }

  public Data lastData
  {
    get
    {
      return hasData ? _dataList.Last.Value : null;
    }
  }
  #endregion

  #region Function
  public override Cell addCell()
  {
    DebugUtil.error("Invalid Operation");

    return null;
  }

  public virtual void addData(Data data)
  {
    DebugUtil.assert(data != null, "data is null.");

    if (match(data))
    {
      addCell(data);
    }

    // The item is kept even when match rejects it, so a later refresh can still show it.
    _dataList.AddLast(data);
  }

  public virtual void removeData(Data data)
  {
    DebugUtil.assert(data != null, "data is null.");

    // Matches by reference; the loop must stop after the first removal because removeCell changes
    // the list being enumerated.
    foreach (var cell in cells)
    {
      if (cell.data == data)
      {
        removeCell(cell);
        break;
      }
    }

    _dataList.Remove(data);
  }

  public override void clear()
  {
    clearCells();
    _dataList.Clear();
  }

  public virtual void refresh()
  {
    clearCells();

    foreach (var data in dataList)
    {
      if (match(data))
      {
        addCell(data);
      }
    }
  }
  #endregion

  #region Inherited
  protected virtual Cell addCellInner()
  {
    // Calls the base implementation directly, bypassing this class's override that refuses to
    // create cells.
    return base.addCell();
  }

  protected virtual Cell addCell(Data data)
  {
    var cell = addCellInner();
    cell.setup(data);
    _actionOnRefreshCell(cell, data);

    return cell;
  }

  protected virtual void clearCells()
  {
    base.clear();
  }

  protected virtual bool match(Data data)
  {
    return true;
  }
  #endregion
}
