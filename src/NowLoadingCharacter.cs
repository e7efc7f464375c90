/*
 * Loading-screen character that repeats an enter, pause and exit cycle, switching to the next
 * sprite between cycles. Each cycle is a TaskQueue built by next and run by this class's own queue
 * in Update, and the cycle's last step appends a fresh one. isEventParameter is set true every
 * frame.
 */
using UnityEngine;

public class NowLoadingCharacter : Character
{
  #region Serialize variable
  [SerializeField]
  private Sprite[] _sprites = new Sprite[] { };
  #endregion

  #region Variable
  private uint _index = 0;
  private TaskQueue _taskQueue = new TaskQueue();
  #endregion

  #region Function
  private Sprite getNextSprite()
  {
    if (_sprites.Length == 0)
    {
      return null;
    }
    // The index advances before it is read, since Start already shows sprite 0: with three sprites
    // the calls give 1, 2, 0, 1 and so on.
    ++_index;

    if (_index >= _sprites.Length)
    {
      _index = 0;
    }

    return _sprites[_index];
  }

  private ITask next()
  {
    var taskQueue = new TaskQueue();

    taskQueue.add(() =>
    {
      if (!isEnterAnimation)
      {
        toEnterParameter = true;
      }
    });
    taskQueue.addWait(0.1f);
    taskQueue.add(createWaitForNormalAnimationTask());
    taskQueue.addWait(0.5f);
    taskQueue.add(() =>
    {
      toExitParameter = true;
    });
    taskQueue.addWait(0.1f);
    taskQueue.add(createWaitForEndOfUniqueAnimationTask());
    taskQueue.add(() =>
    {
      var sprite = getNextSprite();

      if (sprite != null)
      {
        this.sprite = sprite;
      }

      _taskQueue.add(next());
    });

    return taskQueue;
  }
  #endregion

  #region Inherited
  protected override void Awake()
  {
    base.Awake();
    toEnterParameter = true;
  }

  protected override void Start()
  {
    base.Start();

    if (_sprites.Length > 0)
    {
      sprite = _sprites[0];
    }

    _taskQueue.add(next());
  }

  protected override void Update()
  {
    base.Update();

    isEventParameter = true;
    _taskQueue.update();
  }
  #endregion
}
