/// <summary>
/// 敵行動ファクトリー
/// </summary>
public static class EnemyActionFactory
{
    /// <summary>
    /// 行動のマスタデータの取得
    /// </summary>
    /// <param name="key">マスタ上のID</param>
    /// <returns>敵行動のマスタデータ</returns>
    public static EnemyActionMasterData getMasterData(string key)
    {
        EnemyActionMasterData actionData = null;
        // Looks the key up in DataManager's enemyActions table; a missing key returns null.
        if (SingletonGameObject<DataManager>.instance.enemyActions.TryGetValue(key, out actionData))
        {
            return actionData;
        }
        return null;
    }

    /// <param name="enemy">敵キャラクタ</param>
    /// <param name="data">マスタ上のID</param>
    /// <returns>敵行動</returns>
    public static AbstractEnemyAction createEnemyAction(EnemyBattleCharacter enemy, EnemyActionMasterData data)
    {
        if (data == null)
        {
            return null;
        }

        // Builds the subclass that matches the master's action type. Null data or an unlisted type
        // returns null.
        switch (data.type)
        {
            case EnemyActionType.None: return new NoneEnemyAction(enemy, data);
            case EnemyActionType.Attack: return new AttackEnemyAction(enemy, data);
            case EnemyActionType.AttackRatio: return new AttackRatioEnemyAction(enemy, data);
            case EnemyActionType.Heal: return new HealEnemyAction(enemy, data);
            case EnemyActionType.HealRatio: return new HealRatioEnemyAction(enemy, data);
            default: return null;
        }
    }
}
