/*
 * Heals the enemy by a percentage of its maximum HP and shows the heal number and effect. Jump is
 * the default animation.
 */
using UnityEngine;

/// <summary>
/// HP割合回復行動
/// </summary>
public class HealRatioEnemyAction : AbstractEnemyAction
{
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="enemy">敵キャラクタ</param>
    /// <param name="action">行動名</param>
    public HealRatioEnemyAction(EnemyBattleCharacter enemy, EnemyActionMasterData action) : base(enemy, action)
    {
    }

    /// <summary>
    /// 回復割合
    /// </summary>
    public uint ratio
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
            // ratio is a percentage. Example: 30 with maxHp 250 heals 75; the value is rounded to
            // the nearest int before the uint cast.
            var healValue = (uint)UnityEngine.Mathf.RoundToInt(this.ratio * 0.01f * this.enemy.maxHp);
            this.enemy.hp += healValue;
            this.scene.addHealEffect(this.enemy, healValue);
            this.scene.addEffect(ResourcePath.Effect.Heal, this.enemy);
        });
        return tasks;
    }
}
