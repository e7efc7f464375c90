/*
 * An attack that rolls a random power between the enemy's minimum and maximum and scales it by the
 * master's ratio percentage. It then applies the enemy's power modifiers and the trigger
 * correction, and hands the result to the player's attacked task together with the enemy's element
 * and the modified critical.
 */
using UnityEngine;

/// <summary>
/// 攻撃行動
/// </summary>
public class AttackEnemyAction : AbstractEnemyAction
{
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="enemy">敵キャラクタ</param>
    /// <param name="action">行動名</param>
    public AttackEnemyAction(EnemyBattleCharacter enemy, EnemyActionMasterData action) : base(enemy, action)
    {
    }

    /// <summary>
    /// 倍率
    /// </summary>
    public uint ratio
    {
        get { return this.master.value1; }
    }

    /// <summary>
    /// クリティカル
    /// </summary>
    public uint critical
    {
        get { return this.master.value2; }
    }

    /// <summary>
    /// 補正
    /// </summary>
    public uint correction
    {
        get { return this.master.value3; }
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
            tasks.add(this.createAnimationTask(EnemyActionAnimation.Attack));
            // Fight gets one more wait for the normal animation or the hit. It is added after the
            // animation task, which for Fight already ends with such a wait.
            if (this.master.animation == EnemyActionAnimation.Fight)
            {
                tasks.add(this.enemy.createWaitForNormalAnimationOrHitTask());
            }

            // The roll happens when this queued step runs, so each execution of the action draws a
            // fresh power.
            var power = this.getNextModifiedRandomPower();
            var correctedPower = this.correctValueByTrigger(power, this.correction);
            var modifiedCritical = this.enemy.modifyCritical(this.critical);

            // 対象へのアニメーション、ダメージ演出、アニメーション終了待ち
            tasks.add(this.player.createAttackedTask(this.master.effect, correctedPower, this.element, modifiedCritical));
        });
        return tasks;
    }

    /// <summary>
    /// 次の乱数パワーの取得
    /// </summary>
    /// <returns>次のパワー</returns>
    public override uint getNextRandomPower()
    {
        // The ratio is applied to the raw roll, before the modifyPower call in
        // getNextModifiedRandomPower.
        return MathUtil.multiplyByPercentage(base.getNextRandomPower(), this.ratio);
    }
}
