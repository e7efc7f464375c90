/*
 * A buff that adds value1 to a character's luckExtra. The start task only shows the buff number.
 * The luck itself is added on the first continue turn and recorded in value2 as the applied flag,
 * so the flag travels with the local data. onCancel removes the luck only if it was added.
 */
using UnityEngine;

/// <summary>
/// 運アップステータス効果
/// </summary>
public class LuckUpStatusEffect : AbstractStatusEffect
{
    /// <param name="data">ローカルデータ</param>
    public LuckUpStatusEffect(StatusEffectLocalData data) : base(data)
    {
    }

    /// <param name="waitCount">ターン数</param>
    /// <param name="extraLuck">幸運</param>
    public LuckUpStatusEffect(uint waitCount, uint extraLuck) : base(StatusEffectType.LuckUp, waitCount, extraLuck)
    {
    }

    /// <param name="data">マスタデータ</param>
    public LuckUpStatusEffect(StatusEffectMasterData data) : base(data)
    {
    }

    /// <summary>
    /// エフェクト
    /// </summary>
    public override ResourcePath.Effect? effect
    {
        get { return ResourcePath.Effect.Buff; }
    }

    /// <summary>
    /// スプライト
    /// </summary>
    public override Sprite sprite
    {
        get { return this.reference.buff_pendulum; }
    }

    /// <summary>
    /// 追加運量
    /// </summary>
    public uint extraLuck
    {
        get { return this.value1; }
    }

    /// <summary>
    /// 切り替え判定(ex:アクセサリ)
    /// </summary>
    public bool applied
    {
        // The flag is stored as 1 or 0 in value2.
        get { return this.value2 != 0; }
        protected set { this.value2 = value ? 1u : 0u; }
    }

    /// <summary>
    /// 開始タスクの作成
    /// </summary>
    /// <param name="battleCharacter">戦闘キャラクタ</param>
    /// <returns>開始タスク</returns>
    public override ITask createTaskOnStart(AbstractBattleCharacter battleCharacter)
    {
        var tasks = new TaskQueue();
        tasks.add(() =>
        {
            this.scene.addBuffEffect(battleCharacter, this.extraLuck);
        });
        return tasks;
    }

    /// <summary>
    /// 継続タスクの作成
    /// </summary>
    /// <param name="battleCharacter">戦闘キャラクタ</param>
    /// <returns>継続タスク</returns>
    public override ITask createTaskOnContinue(AbstractBattleCharacter battleCharacter)
    {
        // Once the luck is applied, later continue turns queue nothing, so it is added at most
        // once per application.
        if (this.applied)
        {
            return null;
        }

        return new Task(() =>
        {
            battleCharacter.luckExtra += (int)this.extraLuck;
            this.applied = true;
        });
    }

    /// <param name="battleCharacter">戦闘キャラクタ</param>
    public override void onCancel(AbstractBattleCharacter battleCharacter)
    {
        // Example: waitCount 3 adds the luck on the first updateCount, does nothing on the second,
        // and removes it at the end on the third. With waitCount 1, the first update ends the
        // effect, so nothing was added and nothing is removed.
        if (this.applied)
        {
            battleCharacter.luckExtra -= (int)this.extraLuck;
            this.applied = false;
        }
    }
}
