/*
 * An attack whose power is a percentage of the player's current hpOrShield instead of a random
 * roll. The result goes through the enemy's power modifier and the trigger correction before the
 * player's attacked task is queued, and the critical is modified by the enemy.
 */
using UnityEngine;

/// <summary>
/// HP割合攻撃行動
/// </summary>
public class AttackRatioEnemyAction : AbstractEnemyAction
{
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="enemy">敵キャラクタ</param>
    /// <param name="action">行動名</param>
    public AttackRatioEnemyAction(EnemyBattleCharacter enemy, EnemyActionMasterData action) : base(enemy, action)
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

            // ratio is a percentage. Example: ratio 25 with hpOrShield 200 gives a base power of
            // 50, which MathUtil.roundToUint rounds to a uint.
            var power = MathUtil.roundToUint(this.ratio * 0.01f * this.player.hpOrShield);
            var modifiedPower = this.enemy.modifyPower(power);
            var correctedPower = this.correctValueByTrigger(modifiedPower, this.correction);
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
        // Scales the random roll the same way AttackEnemyAction does; createActionTask in this
        // class computes its power from hpOrShield instead.
        return MathUtil.multiplyByPercentage(base.getNextRandomPower(), this.ratio);
    }
}
