/*
 * Runs tasks strictly one after another. Each update advances only the task at the front and
 * removes it as soon as it reports finished.
 */
using System.Collections.Generic;

//==============================
// Class
//==============================
/// <summary>
/// タスクキュー
/// 処理を順番に消化する
/// </summary>
public class TaskQueue : AbstractGroupTask
{
    //==============================
    // 変数
    //------------------------------
    // 処理配列
    private Queue<ITask> _tasks = new Queue<ITask>();

    //==============================
    // AbstractGroupTask
    //------------------------------
    // 有効な処理数を返す
    public override bool hasTasks { get { return _tasks.Count > 0; } }

    //==============================
    // Method
    //------------------------------
    // グループに挿入する
    public override void add(ITask task)
    {
        if (task != null)
        {
            _tasks.Enqueue(task);
        }
    }

    //------------------------------
    // グループを破棄する
    public void clear()
    {
        _tasks.Clear();
    }

    //------------------------------
    // 更新
    public override void update()
    {
        // タスク無しなら終了
        if (!hasTasks)
        {
            return;
        }
        // 現在のタスクを更新
        ITask task = _tasks.Peek();
        // 処理更新
        if (!task.finished)
        {
            // A task that is already finished when it reaches the front is not updated, only
            // removed.
            task.update();
        }
        // タスク処理完了の場合
        if (task.finished)
        {
            // Removal happens in the same call in which the task finishes, but the next task does
            // not start until the following update.
            _tasks.Dequeue();
        }
    }
}
