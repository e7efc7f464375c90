/*
 * Generic scroll view that instantiates cells from a prefab under the ScrollRect content, keeps
 * them in a linked list in the order added, and relays each cell's select, unselect, decide and
 * hold callbacks to its own events. setupCell wires the handlers before a cell joins the list, and
 * onAddCell runs after it has joined. With exclusive selection on, selecting one cell calls
 * select(false, true) on every other cell.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class AbstractScrollView<Cell> : AbstractScrollView where Cell : AbstractCell
{
  #region Serialize variable
  [SerializeField]
  private Cell _cellPrefab;
  [SerializeField]
  private bool _exclusiveSelection = true;
  #endregion

  #region Variable
  private LinkedList<Cell> _cells = new LinkedList<Cell>();

  /// <summary>
  /// These start as empty lambdas, so the handlers can invoke them without a null check even when
  /// nothing has subscribed.
  /// </summary>
  private Action<Cell> _actionOnSelect = (Cell cell) => {};
  private Action<Cell> _actionOnUnselect = (Cell cell) => {};
  private Action<Cell> _actionOnDecide = (Cell cell) => {};
  private Action<Cell> _actionOnHold = (Cell cell) => {};
  #endregion

  #region Event
  public event Action<Cell> actionOnSelect
  {
    add
    {
      _actionOnSelect += value;
    }

    remove
    {
      _actionOnSelect -= value;
    }
  }

  public event Action<Cell> actionOnUnselect
  {
    add
    {
      _actionOnUnselect += value;
    }

    remove
    {
      _actionOnUnselect -= value;
    }
  }

  public event Action<Cell> actionOnDecide
  {
    add
    {
      _actionOnDecide += value;
    }

    remove
    {
      _actionOnDecide -= value;
    }
  }

  public event Action<Cell> actionOnHold
  {
    add
    {
      _actionOnHold += value;
    }

    remove
    {
      _actionOnHold -= value;
    }
  }
  #endregion

  #region Property
  public bool exclusiveSelection
  {
    get
    {
      return _exclusiveSelection;
    }
  }

  public Cell cellPrefab
  {
    get
    {
      return _cellPrefab;
    }
  }

  public bool hasCells
  {
    get
    {
      return _cells.Count > 0;
    }
  }

  protected LinkedList<Cell> cells
  {
    get
    {
      return _cells;
    }
  }
  #endregion

  #region Function
  public virtual Cell addCell()
  {
    var cell = GameObject.Instantiate(_cellPrefab);
    // Passing false keeps the prefab's local layout instead of preserving its world position under
    // the new parent.
    cell.transform.SetParent(view.content.transform, false);
    setupCell(cell);
    _cells.AddLast(cell);
    onAddCell(cell);

    return cell;
  }

  public virtual void removeCell(Cell cell)
  {
    // Unity's Destroy takes effect at the end of the frame, so the cell leaves the list at once
    // but its object lingers until then.
    _cells.Remove(cell);
    Destroy(cell.gameObject);
  }

  public virtual void clear()
  {
    foreach (var cell in _cells)
    {
      Destroy(cell.gameObject);
    }

    _cells.Clear();
    // After the list is emptied, reposition resets the scroll position and the scroll sound state.
    reposition();
  }

  /// <summary>
  /// セルを初期化します。
  /// </summary>
  protected virtual void setupCell(Cell cell)
  {
    cell.actionOnDecide += onDecideCell;
    cell.actionOnSelect += onSelectCell;
    cell.actionOnUnselect += onUnselectCell;
    cell.actionOnHold += onHoldCell;
  }

  /// <summary>
  /// セルの情報を更新します。
  /// </summary>
  protected virtual void onAddCell(Cell cell)
  {}
  #endregion

  #region Inherited
  protected override void Awake()
  {
    base.Awake();
    DebugUtil.assert(_cellPrefab != null, "_cellPrefab is null.");
  }

  protected virtual void onSelectCell(IconButton sender)
  {
    // A sender that is not of this view's cell type is ignored, with no sound and no event.
    var cell = sender as Cell;

    if (cell == null)
    {
      return;
    }
    else if (_exclusiveSelection)
    {
      foreach (var other in _cells)
      {
        // Compared against the sender, so the cell that raised the event keeps its own selection.
        if (other != sender)
        {
          other.select(false, true);
        }
      }
    }

    SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Select);

    _actionOnSelect(cell);
  }

  protected virtual void onUnselectCell(IconButton sender)
  {
    var cell = sender as Cell;

    if (cell == null)
    {
      return;
    }

    SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Select);

    _actionOnUnselect(cell);
  }

  protected virtual void onDecideCell(IconButton sender)
  {
    var cell = sender as Cell;

    if (cell == null)
    {
      return;
    }

    _actionOnDecide(cell);
  }

  protected virtual void onHoldCell(IconButton sender)
  {
    var cell = sender as Cell;

    if (cell == null)
    {
      return;
    }

    _actionOnHold(cell);
  }
  #endregion
}
