/*
 * Base for scroll-view cells: an IconButton whose GameObject must carry a CanvasGroup. Awake
 * fetches that component when the field is unset and asserts that it exists.
 */
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public abstract class AbstractCell : IconButton
{
  #region Property
  public CanvasGroup canvasGroup
  {
    get
    {
      return _canvasGroup;
    }
  }
  #endregion

  #region Serialize variable
  private CanvasGroup _canvasGroup;
  #endregion

  #region Inherited
  protected override void Awake()
  {
    base.Awake();

    if (_canvasGroup == null)
    {
      _canvasGroup = GetComponent<CanvasGroup>();
    }

    DebugUtil.assert(_canvasGroup != null, "_canvasGroup is null.");
  }
  #endregion
}
