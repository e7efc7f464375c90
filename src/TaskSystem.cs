/*
 * Runs all its tasks side by side, giving each unfinished task one update per call in the order
 * they were added. New tasks wait in a buffer and join at the start of the next update, so adding
 * from inside a running task does not change the list being iterated.
 */
using System.Collections.Generic;
using System;

//==============================
// Class
//==============================
/// <summary>
/// タスクシステム
/// 処理を並行に消化する
/// </summary>
public class TaskSystem : AbstractGroupTask
{
    //==============================
    // 変数
    //------------------------------
    // 処理リスト
    private LinkedList<ITask> _tasks = new LinkedList<ITask>();
    // 挿入用処理リスト
    private LinkedList<ITask> _bufferedTasks = new LinkedList<ITask>();

    //==============================
    // AbstractGroupTask
    //------------------------------
    // 有効な処理数を返す
    public override bool hasTasks { get { return (_tasks.Count + _bufferedTasks.Count) > 0; } }

    //==============================
    // Method
    //------------------------------
    // グループに挿入する
    public override void add(ITask task)
    {
        if (task != null)
        {
            _bufferedTasks.AddLast(task);
        }
    }

    //------------------------------
    // グループから削除する
    public void remove(ITask task)
    {
        if (task != null)
        {
            // The active list is searched first, then the buffer that holds tasks added since the
            // last update.
            if (!_tasks.Remove(task))
            {
                _bufferedTasks.Remove(task);
            }
        }
    }

    //------------------------------
    // グループを破棄する
    public void clear()
    {
        _tasks.Clear();
        _bufferedTasks.Clear();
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
        // バッファのタスクを挿入
        foreach (ITask task in _bufferedTasks)
        {
            // Buffered tasks join before the pass, so a task added between updates gets its first
            // update in this call.
            _tasks.AddLast(task);
        }
        _bufferedTasks.Clear();
        // 保持しているタスクを更新
        foreach (ITask task in _tasks)
        {
            if (task.finished)
            {
                continue;
            }
            task.update();
        }
        // 処理完了したタスクを削除
        _tasks.RemoveAll((ITask task) => { return task.finished; });
    }
}
