/// <summary>
/// 無敵ステータス効果
/// </summary>
public class InvincibleStatusEffect : AbstractStatusEffect
{
    /// <param name="data">ローカルデータ</param>
    public InvincibleStatusEffect(StatusEffectLocalData data) : base(data)
    {
    }

    /// <param name="waitCount">ターン数</param>
    public InvincibleStatusEffect(uint waitCount) : base(StatusEffectType.Invincible, waitCount)
    {
    }

    /// <param name="data">マスタデータ</param>
    public InvincibleStatusEffect(StatusEffectMasterData data) : base(data)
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
    public override UnityEngine.Sprite sprite
    {
        get { return this.reference.buff_heart_blue; }
    }

    /// <summary>
    /// 開始タスクの作成
    /// </summary>
    /// <param name="battleCharacter">戦闘キャラクタ</param>
    /// <returns>開始タスク</returns>
    public override ITask createTaskOnStart(AbstractBattleCharacter battleCharacter)
    {
        return new Task(() =>
        {
            // Starting changes no stat: onDamage takes no damage while the effect lasts.
        });
    }
}
