/*
 * A single step with optional start, update and end callbacks, driven by repeated update() calls
 * from an owner such as a task group. The start callback runs once on the first update. The update
 * callback then runs on every call until it returns Finished. After that, the end callback runs
 * once and the task stays finished, ignoring later calls.
 */
using System;

public class Task : ITask
{
    //==============================
    // 変数
    //------------------------------
    // 初期化済みか
    private bool _initialized = false;

    //------------------------------
    // 処理完了しているか
    private bool _finished = false;

    //------------------------------
    // 開始時処理
    private Action _actionOnStart = () => { };

    //------------------------------
    // 更新中処理
    private Func<TaskResult> _actionOnUpdate = () => { return TaskResult.Finished; };

    //------------------------------
    // 終了時処理
    private Action _actionOnEnd = () => { };

    //==============================
    // ITask
    //------------------------------
    // 処理完了しているかを返す
    public bool finished { get { return _finished; } }

    //==============================
    // コンストラクタ
    //------------------------------
    public Task()
    {
    }

    //------------------------------
    // コンストラクタ
    public Task(Action action)
    {
        if (action != null)
        {
            // A plain action is wrapped to run once and finish on its first update; a null action
            // keeps the default, which also finishes at once.
            _actionOnUpdate = () =>
            {
                action();
                return TaskResult.Finished;
            };
        }
    }

    //------------------------------
    // コンストラクタ
    public Task(Func<TaskResult> action)
    {
        // A null func is allowed, because update() treats a null update callback as finished.
        _actionOnUpdate = action;
    }

    //------------------------------
    // コンストラクタ
    public Task(Action actionOnStart, Func<TaskResult> actionOnUpdate, Action actionOnEnd = null)
    {
        // Any of the three may be null; update() skips null callbacks.
        _actionOnStart = actionOnStart;
        _actionOnUpdate = actionOnUpdate;
        _actionOnEnd = actionOnEnd;
    }

    //==============================
    // Method
    //------------------------------
    // 更新
    public virtual void update()
    {
        if (_finished)
        {
            return;
        }
        // 初期化処理
        if (!_initialized)
        {
            if (_actionOnStart != null)
            {
                _actionOnStart();
            }
            _initialized = true;
        }
        // 更新処理
        if (_actionOnUpdate == null || _actionOnUpdate() == TaskResult.Finished)
        {
            // Start, first update and end can all happen in one call when the update callback
            // finishes immediately.
            if (_actionOnEnd != null)
            {
                _actionOnEnd();
            }
            _finished = true;
        }
    }
}
