/*
 * Base for scroll views built on a ScrollRect: Awake finds the view and its content and records
 * the content's starting offsets so reposition can restore them. LateUpdate plays a scroll sound
 * as the content travels. Start repositions once and then forwards the ScrollRect's value changes
 * to the overridable onValueChanged hook.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class AbstractScrollView : AbstractUIComponent
{
  #region Constant
  /// <summary>
  /// Scroll sound pacing: at least this many seconds between plays, and at least distance units of
  /// content travel before a play is considered.
  /// </summary>
  private const float interval = 0.1f;
  private const float distance = 5.0f;
  #endregion

  #region Property
  public ScrollRect view
  {
    get
    {
      return _view;
    }
  }

  public RectTransform viewRectTransform
  {
    get
    {
      if (_viewRectTransform == null)
      {
        initializeContent();
      }

      return _viewRectTransform;
    }
  }

  public RectTransform contentRectTransform
  {
    get
    {
      if (_contentRectTransform == null)
      {
        initializeContent();
      }

      return _contentRectTransform;
    }
  }
  #endregion

  #region Serialize variable
  [SerializeField]
  private ScrollRect _view;
  #endregion

  #region Variable
  private RectTransform _viewRectTransform;
  private RectTransform _contentRectTransform;
  private Vector2 _defaultOffsetMin = Vector2.zero;
  private Vector2 _defaultOffsetMax = Vector2.zero;
  private Vector2 _lastPosition = Vector2.zero;
  private float _lastTime;
  private float _totalDistance;
  #endregion

  #region Function
  /// <summary>
  /// Restores the recorded offsets and zeroes position and velocity, then resets the travel counter
  /// and timer so this jump plays no scroll sound; the last call tells subclasses the view is back
  /// at its origin.
  /// </summary>
  public virtual void reposition()
  {
    contentRectTransform.offsetMin = _defaultOffsetMin;
    contentRectTransform.offsetMax = _defaultOffsetMax;
    contentRectTransform.anchoredPosition = Vector2.zero;
    view.velocity = Vector2.zero;
    resetTotalDistance(true);
    onValueChanged(Vector2.zero);
  }
  #endregion

  #region Inherited
  protected override void Awake()
  {
    base.Awake();

    if (_view == null)
    {
      _view = GetComponent<ScrollRect>();
    }

    DebugUtil.assert(_view != null, "_view is null.");

    initializeContent();
  }

  private void initializeContent()
  {
    _viewRectTransform = view.GetComponent<RectTransform>();
    _contentRectTransform = view.content;
    _defaultOffsetMin = contentRectTransform.offsetMin;
    _defaultOffsetMax = contentRectTransform.offsetMax;
  }

  protected virtual void Start()
  {
    reposition();
    resetTotalDistance(true);
    _view.onValueChanged.AddListener(this.onValueChanged);
  }

  protected virtual void OnEnable()
  {
    resetTotalDistance(true);
  }

  protected virtual void LateUpdate()
  {
    var lastPosition = _lastPosition;
    var currentPosition = (Vector2)contentRectTransform.localPosition;
    var velocity = currentPosition - lastPosition;
    _lastPosition = currentPosition;

    // Example: content moving 2 units a frame sums to 2, 4, 6, so the third frame passes 5, resets
    // the total, and plays the sound unless the last play was under 0.1 s ago.
    _totalDistance += velocity.magnitude;
    if (_totalDistance < distance)
    {
      return;
    }

    _totalDistance = 0.0f;

    var currentTime = Time.time;

    if (currentTime - _lastTime >= interval)
    {
      _lastTime = currentTime;
      SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Scroll);
    }
  }

  protected virtual void onValueChanged(Vector2 scrollPosition)
  {}

  /// <summary>
  /// Takes the current position as the new baseline so a jump is not counted as travel; with
  /// resetTime it also restarts the 0.1 s gap.
  /// </summary>
  private void resetTotalDistance(bool resetTime = false)
  {
    _lastPosition = (Vector2)contentRectTransform.localPosition;
    _totalDistance = 0.0f;

    if (resetTime)
    {
      _lastTime = Time.time;
    }
  }
  #endregion
}
