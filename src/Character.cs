/*
 * Scene character that walks along x under a two-state machine and drives its Animator through
 * named bool parameters. walkTo sets a target x and enters Move, whose update steps toward the
 * target only while the animator is in a wait or walk state, then snaps to the target and returns
 * to Idle. Each Update runs the task queue, clears the one-shot to* flags once the animator has
 * left wait and walk, and then updates the state machine. The destroyAfter methods set an
 * animation flag and queue a wait task followed by destroying the GameObject.
 */
using UnityEngine;

public class Character : AbstractCharacter
{
  #region Constant
  /// <summary>
  /// Names of Animator bool parameters; each one has a matching property below that reads or writes
  /// it.
  /// </summary>
  private const string Bool_isWalking = "isWalking";
  private const string Bool_isEvent = "isEvent";
  private const string Bool_forceWait = "forceWait";
  private const string Bool_toEnter = "toEnter";
  private const string Bool_toEnterTown = "toEnterTown";
  private const string Bool_toExit = "toExit";
  private const string Bool_toExitTown = "toExitTown";
  private const string Bool_toEscape = "toEscape";
  private const string Bool_toAttack = "toAttack";
  private const string Bool_toJump = "toJump";
  private const string Bool_toJumpShort = "toJumpShort";
  private const string Bool_toJumpEvent = "toJumpEvent";
  private const string Bool_toBack = "toBack";
  private const string Bool_toShake = "toShake";
  private const string Bool_toDrink = "toDrink";
  private const string Bool_toRoundTrip = "toRoundTrip";
  private const string Bool_toMissAttack = "toMissAttack";
  private const string Bool_toMissMagic = "toMissMagic";
  private const string Bool_toDown = "toDown";
  private const string Bool_toDownBoss = "toDownBoss";
  #endregion

  #region Serialize variable
  [SerializeField]
  private Transform _balloonRoot;
  #endregion

  #region Variable
  /// <summary>
  /// Keyed by the int value of State; built in Awake with Idle as its initial key.
  /// </summary>
  private FSM<Character, AbstractState> _fsm;
  [SerializeField]
  private float _speed = 1.0f;
  private float _targetX;
  private TaskQueue _taskQueue = new TaskQueue();
  #endregion

  #region Enum
  public enum State
  {
    Idle,
    Move,
  }
  #endregion

  #region AbstractState
  /// <summary>
  /// Lets the states switch by State enum value instead of by raw int key.
  /// </summary>
  private abstract class AbstractState : global::AbstractState<Character>
  {
    public void next(State key)
    {
      next((int)key);
    }
  }
  #endregion

  #region IdleState
  private class IdleState : AbstractState
  {
    #region Inherited
    public override void enter()
    {
    }

    public override void update()
    {
    }

    public override void exit()
    {}
    #endregion
  }
  #endregion

  #region MoveState
  private class MoveState : AbstractState
  {
    #region Inherited
    public override void enter()
    {
      SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Character_Walk);
      owner.isWalkingParameter = true;
    }

    public override void update()
    {
      // Movement pauses while any other animation, such as an attack, plays, and resumes once the
      // animator is back in wait or walk.
      if (!owner.isNormalAnimation)
      {
        return;
      }

      var currentPosition = owner.transform.position;
      // smoothDeltaTime evens out frame-time spikes, so one slow frame does not jump the character
      // far.
      var addPosition = owner._speed * Time.smoothDeltaTime;
      var isStopping = false;

      // The direction is chosen every frame, so a target changed mid-walk takes effect at once; if
      // x already equals the target, the else branch steps left, finds x at or below the target,
      // and snaps back.
      if (currentPosition.x < owner._targetX)
      {
        currentPosition.x += addPosition;

        if (currentPosition.x >= owner._targetX)
        {
          isStopping = true;
        }
      }
      else
      {
        currentPosition.x -= addPosition;

        if (currentPosition.x <= owner._targetX)
        {
          isStopping = true;
        }
      }

      // Overshoot is clamped: at speed 1 and a 0.016 s step, x 0 heading to 0.01 would land on
      // 0.016, so x is set to 0.01 and Move hands over to Idle; the position is still written
      // below.
      if (isStopping)
      {
        currentPosition.x = owner._targetX;
        next(State.Idle);
      }

      owner.transform.position = currentPosition;
    }

    public override void exit()
    {
      owner.isWalkingParameter = false;
    }
    #endregion
  }
  #endregion

  #region Property
  public bool isIdle
  {
    get
    {
      // True only while the state machine's current key is Idle, which walkTo and the wait task
      // depend on.
      return _fsm.currentKey == (int)State.Idle;
    }
  }

  public Transform balloonRoot
  {
    get
    {
      return _balloonRoot;
    }
  }

  public virtual Vector3 effectRootPosition
  {
    get
    {
      return transform.position;
    }
  }

  protected DungeonScene scene
  {
    get
    {
      // Null when the current scene is not a DungeonScene, because of the as cast.
      return SingletonGameObject<GameSceneManager>.instance.currentScene as DungeonScene;
    }
  }

  //================================================================================
  // Animator
  //================================================================================
  public bool isWaitAnimation
  {
    get
    {
      // Covers both the plain wait state and its event variant.
      return isWaitNormalAnimation || isWaitEventAnimation;
    }
  }

  public bool isWaitNormalAnimation
  {
    get
    {
      return currentAnimatorState.IsName("Chara_Wait");
    }
  }

  public bool isWaitEventAnimation
  {
    get
    {
      return currentAnimatorState.IsName("Chara_Wait_Event");
    }
  }

  public bool isEnterAnimation
  {
    get
    {
      return currentAnimatorState.IsName("Chara_Enter");
    }
  }

  public bool isEnterTownAnimation
  {
    get
    {
      return currentAnimatorState.IsName("Chara_EnterTown");
    }
  }

  public bool isExitAnimation
  {
    get
    {
      return currentAnimatorState.IsName("Chara_Exit");
    }
  }

  public bool isExitTownAnimation
  {
    get
    {
      return currentAnimatorState.IsName("Chara_ExitTown");
    }
  }

  public bool isEscapeAnimation
  {
    get
    {
      return currentAnimatorState.IsName("Chara_Escape");
    }
  }

  public bool isWalkAnimation
  {
    get
    {
      return currentAnimatorState.IsName("Chara_Walk");
    }
  }

  public bool isAttackAnimation
  {
    get
    {
      return currentAnimatorState.IsName("Chara_Attack");
    }
  }

  public bool isJumpAnimation
  {
    get
    {
      return currentAnimatorState.IsName("Chara_Jump");
    }
  }

  public bool isJumpShortAnimation
  {
    get
    {
      return currentAnimatorState.IsName("Chara_Jump_short");
    }
  }

  public bool isJumpEventAnimation
  {
    get
    {
      return currentAnimatorState.IsName("Chara_Jump_Event");
    }
  }

  public bool isBackAnimation
  {
    get
    {
      return currentAnimatorState.IsName("Chara_Back");
    }
  }

  public bool isShakeAnimation
  {
    get
    {
      return currentAnimatorState.IsName("Chara_Shake");
    }
  }

  public bool isDrinkAnimation
  {
    get
    {
      return currentAnimatorState.IsName("Chara_Drink");
    }
  }

  public bool isRoundTripAnimation
  {
    get
    {
      return currentAnimatorState.IsName("Chara_RoundTrip_Event");
    }
  }

  public bool isDownAnimation
  {
    get
    {
      return currentAnimatorState.IsName("Chara_Down");
    }
  }

  public bool isMissAttackAnimation
  {
    get
    {
      return currentAnimatorState.IsName("Chara_Miss_Attack");
    }
  }

  public bool isMissMagicAnimation
  {
    get
    {
      return currentAnimatorState.IsName("Chara_Miss_Magic");
    }
  }

  public bool isDownBossAnimation
  {
    get
    {
      return currentAnimatorState.IsName("Chara_Down_Boss");
    }
  }

  public override bool isNormalAnimation
  {
    get
    {
      // Wait or walk counts as normal; any other state blocks movement and makes Update clear the
      // to* flags.
      return isWaitAnimation || isWalkAnimation;
    }
  }

  /// <summary>
  /// Shared with MoveState, whose enter sets it and whose exit clears it.
  /// </summary>
  public bool isWalkingParameter
  {
    get
    {
      return animator.GetBool(Bool_isWalking);
    }

    set
    {
      animator.SetBool(Bool_isWalking, value);
    }
  }

  public bool isEventParameter
  {
    get
    {
      return animator.GetBool(Bool_isEvent);
    }

    set
    {
      animator.SetBool(Bool_isEvent, value);
    }
  }

  public bool forceWaitParameter
  {
    get
    {
      return animator.GetBool(Bool_forceWait);
    }

    set
    {
      animator.SetBool(Bool_forceWait, value);
    }
  }

  public bool toEnterParameter
  {
    get
    {
      return animator.GetBool(Bool_toEnter);
    }

    set
    {
      animator.SetBool(Bool_toEnter, value);
    }
  }

  public bool toEnterTownParameter
  {
    get
    {
      return animator.GetBool(Bool_toEnterTown);
    }

    set
    {
      animator.SetBool(Bool_toEnterTown, value);
    }
  }

  public bool toExitParameter
  {
    get
    {
      return animator.GetBool(Bool_toExit);
    }

    set
    {
      animator.SetBool(Bool_toExit, value);
    }
  }

  public bool toExitTownParameter
  {
    get
    {
      return animator.GetBool(Bool_toExitTown);
    }

    set
    {
      animator.SetBool(Bool_toExitTown, value);
    }
  }

  public bool toEscapeParameter
  {
    get
    {
      return animator.GetBool(Bool_toEscape);
    }

    set
    {
      animator.SetBool(Bool_toEscape, value);
    }
  }

  public bool toAttackParameter
  {
    get
    {
      return animator.GetBool(Bool_toAttack);
    }

    set
    {
      animator.SetBool(Bool_toAttack, value);
    }
  }

  public bool toJumpParameter
  {
    get
    {
      return animator.GetBool(Bool_toJump);
    }

    set
    {
      animator.SetBool(Bool_toJump, value);
    }
  }

  public bool toJumpShortParameter
  {
    get
    {
      return animator.GetBool(Bool_toJumpShort);
    }

    set
    {
      animator.SetBool(Bool_toJumpShort, value);
    }
  }

  public bool toJumpEventParameter
  {
    get
    {
      return animator.GetBool(Bool_toJumpEvent);
    }

    set
    {
      animator.SetBool(Bool_toJumpEvent, value);
    }
  }

  public bool toBackParameter
  {
    get
    {
      return animator.GetBool(Bool_toBack);
    }

    set
    {
      animator.SetBool(Bool_toBack, value);
    }
  }

  public bool toShakeParameter
  {
    get
    {
      return animator.GetBool(Bool_toShake);
    }

    set
    {
      animator.SetBool(Bool_toShake, value);
    }
  }

  public bool toDrinkParameter
  {
    get
    {
      return animator.GetBool(Bool_toDrink);
    }

    set
    {
      animator.SetBool(Bool_toDrink, value);
    }
  }

  public bool toRoundTripParameter
  {
    get
    {
      return animator.GetBool(Bool_toRoundTrip);
    }

    set
    {
      animator.SetBool(Bool_toRoundTrip, value);
    }
  }

  public bool toMissAttackParameter
  {
    get
    {
      return animator.GetBool(Bool_toMissAttack);
    }

    set
    {
      animator.SetBool(Bool_toMissAttack, value);
    }
  }

  public bool toMissMagicParameter
  {
    get
    {
      return animator.GetBool(Bool_toMissMagic);
    }

    set
    {
      animator.SetBool(Bool_toMissMagic, value);
    }
  }

  public bool toDownParameter
  {
    get
    {
      return animator.GetBool(Bool_toDown);
    }

    set
    {
      animator.SetBool(Bool_toDown, value);
    }
  }

  public bool toDownBossParameter
  {
    get
    {
      return animator.GetBool(Bool_toDownBoss);
    }

    set
    {
      animator.SetBool(Bool_toDownBoss, value);
    }
  }
  #endregion

  #region Function
  public virtual ITask createWaitForIdleStateTask()
  {
    // The task reports Continue until the state machine is Idle and then reports End, so a task
    // queue can hold later steps until a walk finishes.
    return new Task(() =>
    {
      return isIdle ? TaskResult.End : TaskResult.Continue;
    });
  }

  public virtual void walkTo(float x)
  {
    // The call is skipped only when the character is idle and already at x (as MathUtil.equals
    // judges), so no walk sound plays and no walking flag is set; while moving, the target is
    // always replaced.
    if (_fsm.currentKey == (int)State.Idle)
    {
      if (MathUtil.equals(transform.position.x, x))
      {
        return;
      }
    }

    _targetX = x;
    _fsm.changeState((int)State.Move);
  }

  public virtual void destroyAfterExit()
  {
    // The flag is set before anything is queued; the wait task then runs ahead of the destroy
    // step, and both are driven from Update's task queue.
    toExitParameter = true;
    _taskQueue.add(createWaitForEndOfUniqueAnimationTask());
    _taskQueue.add(() => Destroy(gameObject));
  }

  public virtual void destroyAfterExitTown()
  {
    toExitTownParameter = true;
    _taskQueue.add(createWaitForEndOfUniqueAnimationTask());
    _taskQueue.add(() => Destroy(gameObject));
  }

  public virtual void destroyAfterEscape()
  {
    // Escape plays its own sound before setting its flag; otherwise it matches the exit variants.
    SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Character_Escape);
    toEscapeParameter = true;
    _taskQueue.add(createWaitForEndOfUniqueAnimationTask());
    _taskQueue.add(() => Destroy(gameObject));
  }
  #endregion

  #region Inherited
  protected override void Awake()
  {
    base.Awake();
    DebugUtil.assert(_balloonRoot != null, "_balloonRoot is null.");
    // States are registered under the State enum's int values; Idle is the initial key, so a
    // character starts idle.
    _fsm = new FSM<Character, AbstractState>(this);
    _fsm.Add((int)State.Idle, new IdleState());
    _fsm.Add((int)State.Move, new MoveState());
    _fsm.initialKey = (int)State.Idle;
  }

  protected override void Update()
  {
    base.Update();

    _taskQueue.update();

    // While in wait or walk, forceWait is dropped; once the animator reports any other state,
    // every to* request is cleared, so each acts as a one-shot request that is not replayed.
    if (isNormalAnimation)
    {
      forceWaitParameter = false;
    }
    else
    {
      toEnterParameter = false;
      toEnterTownParameter = false;
      toExitParameter = false;
      toExitTownParameter = false;
      toEscapeParameter = false;
      toAttackParameter = false;
      toJumpParameter = false;
      toJumpShortParameter = false;
      toJumpEventParameter = false;
      toBackParameter = false;
      toShakeParameter = false;
      toDrinkParameter = false;
      toRoundTripParameter = false;
      toMissAttackParameter = false;
      toMissMagicParameter = false;
      toDownParameter = false;
      toDownBossParameter = false;
    }

    _fsm.update();
  }
  #endregion
}
