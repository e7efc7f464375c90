using UnityEngine;

/// <summary>
/// なし行動
/// </summary>
public class NoneEnemyAction : AbstractEnemyAction
{
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="enemy">敵キャラクタ</param>
    /// <param name="action">行動名</param>
    public NoneEnemyAction(EnemyBattleCharacter enemy, EnemyActionMasterData action = null) : base(enemy, action)
    {
    }

    /// <summary>
    /// 行動タスク作成
    /// </summary>
    /// <returns>行動タスク</returns>
    public override ITask createActionTask()
    {
        var tasks = new TaskQueue();
        tasks.add(base.createActionTask());
        // The default animation here is None, so no animation runs unless the master names one.
        tasks.add(this.createAnimationTask(EnemyActionAnimation.None));
        return tasks;
    }
}
