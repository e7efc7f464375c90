/*
 * Base for task groups that are themselves tasks, so one group can be nested inside another.
 * Subclasses supply the storage, add(ITask) and update. The overloads here wrap delegates, waits
 * and object lifetimes into Task or WaitTask objects and send them all through add(ITask). A group
 * reports finished once hasTasks is false, so an empty group counts as finished.
 */
using System;

//==============================
// Class
//==============================
/// <summary>
/// グループタスク（抽象クラス）
/// </summary>
public abstract class AbstractGroupTask : ITask
{
    //==============================
    // ITask
    //------------------------------
    // グループに属する全ての処理が完了したかを返す
    public virtual bool finished { get { return !hasTasks; } }
    //==============================
    // Method
    //------------------------------
    // 有効な処理が存在するかを返す
    #region Method
    public abstract bool hasTasks { get;}
    #endregion

    //==============================
    // Method（abstract）
    //------------------------------
    // 更新
    #region Method
    abstract public void update();
    #endregion

    //==============================
    // Method（public）
    //------------------------------
    // グループに挿入する
    #region Method
    abstract public void add(ITask task);

    //------------------------------
    // Task生成して、グループに挿入する（処理）
    virtual public void add(Action action)
    {
        // A null action adds nothing, rather than adding a task that finishes at once.
        if (action != null) add(new Task(action));
    }

    //------------------------------
    // Task生成して、グループに挿入する（処理）
    virtual public void add(Func<TaskResult> action)
    {
        if (action != null) add(new Task(action));
    }

    //------------------------------
    // WaitTask生成して、グループに挿入する（時間）
    public void addWait(float duration = 0.0f)
    {
        // A zero or negative duration still adds a step, one that reports Finished on its first
        // update.
        if (duration > 0.0f) add(new WaitTask(duration));
        else add(() => { return TaskResult.Finished; });
    }

    //------------------------------
    // Task生成して、グループに挿入する（オブジェクト破棄）
    public void addWaitForDestroy(UnityEngine.Object obj)
    {
        if (obj != null)
        {
            // Unity's overloaded != treats a destroyed object as null, so this returns Running
            // until obj is destroyed; a null obj adds no task at all.
            add(new Task(() => { return (obj != null) ? TaskResult.Running : TaskResult.Finished; }));
        }
    }
    #endregion
}
