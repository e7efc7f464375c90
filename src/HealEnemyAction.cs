/*
 * Heals the enemy by the fixed amount in master value1 and shows the heal number and the heal
 * effect. When the master leaves the animation as Default, Jump is used.
 */
using UnityEngine;

/// <summary>
/// 回復行動
/// </summary>
public class HealEnemyAction : AbstractEnemyAction
{
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="enemy">敵キャラクタ</param>
    /// <param name="action">行動名</param>
    public HealEnemyAction(EnemyBattleCharacter enemy, EnemyActionMasterData action) : base(enemy, action)
    {
    }

    /// <summary>
    /// 回復量
    /// </summary>
    public uint healValue
    {
        get { return this.master.value1; }
    }

    /// <summary>
    /// 行動タスク作成
    /// </summary>
    /// <returns>行動タスク</returns>
    public override ITask createActionTask()
    {
        var tasks = new TaskQueue();
        tasks.add(base.createActionTask());
        tasks.add(() =>
        {
            tasks.add(this.createAnimationTask(EnemyActionAnimation.Jump));
            this.enemy.hp += this.healValue;
            this.scene.addHealEffect(this.enemy, this.healValue);
            this.scene.addEffect(ResourcePath.Effect.Heal, this.enemy);
        });
        return tasks;
    }
}
