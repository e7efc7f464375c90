/*
 * Base class for timed status effects on a battle character. All state lives in one
 * StatusEffectLocalData that holds the type, the default and remaining turn counts, and three
 * generic values, which subclasses reinterpret through named properties. The lifecycle runs as
 * follows. createTaskOnStart runs when the effect is applied. After that, updateCount runs once
 * per turn: it returns the continue task while turns remain, and the end task on the call where
 * the count reaches zero. The default end task calls onCancel, so subclasses undo their stat
 * changes there.
 */
using UnityEngine;

/// <summary>
/// ステータス効果基底
/// </summary>
public abstract class AbstractStatusEffect
{
    /// <summary>
    /// ローカルデータ
    /// </summary>
    private StatusEffectLocalData _data;

    /// <param name="data">ローカルデータ</param>
    protected AbstractStatusEffect(StatusEffectLocalData data)
    {
        // This is the single backing store; value1 to value3 and both counts read and write
        // through it.
        _data = data;
    }

    /// <param name="data">マスタデータ</param>
    protected AbstractStatusEffect(StatusEffectMasterData data) : this(new StatusEffectLocalData(data))
    {
    }

    /// <param name="type">種別</param>
    /// <param name="waitCount">ターン数</param>
    /// <param name="value1">値１</param>
    /// <param name="value2">値２</param>
    /// <param name="value3">値３</param>
    protected AbstractStatusEffect(StatusEffectType type, uint waitCount, uint value1 = 0, uint value2 = 0, uint value3 = 0) : this(new StatusEffectLocalData(type, waitCount, value1, value2, value3))
    {
    }

    /// <summary>
    /// ローカルデータ
    /// </summary>
    public StatusEffectLocalData data
    {
        get { return this._data; }
        protected set { this._data = value; }
    }

    /// <summary>
    /// 種別
    /// </summary>
    public StatusEffectType type
    {
        get { return this._data.type; }
    }

    /// <summary>
    /// 分類
    /// </summary>
    public StatusEffectCategory category
    {
        get { return StatusEffectTypeExtension.getCategory(this.type); }
    }

    /// <summary>
    /// 分類バフ判定
    /// </summary>
    public bool isBuff
    {
        get { return this.category == StatusEffectCategory.Buff; }
    }

    /// <summary>
    /// 分類デバフ判定
    /// </summary>
    public bool isDebuff
    {
        get { return this.category == StatusEffectCategory.Debuff; }
    }

    /// <summary>
    /// 値１
    /// </summary>
    public uint value1
    {
        get { return _data.value1; }
        protected set { _data.value1 = value; }
    }

    /// <summary>
    /// 値２
    /// </summary>
    public uint value2
    {
        get { return _data.value2; }
        protected set { _data.value2 = value; }
    }

    /// <summary>
    /// 値３
    /// </summary>
    public uint value3
    {
        get { return _data.value3; }
        protected set { _data.value3 = value; }
    }

    /// <summary>
    /// エフェクト
    /// </summary>
    public virtual ResourcePath.Effect? effect
    {
        get { return null; }
    }

    /// <summary>
    /// スプライト
    /// </summary>
    public virtual Sprite sprite
    {
        get { return null; }
    }

    /// <summary>
    /// ステータス効果アイコンリファレンス
    /// </summary>
    public StatusEffectIconReference reference
    {
        get
        {
            // The icon reference is loaded through ResourceManager on every access, and subclasses
            // read their sprite from it.
            var path = ResourcePath.getPath(ResourcePath.Reference.StatusEffectIconReference);
            return SingletonGameObject<ResourceManager>.instance.load<StatusEffectIconReference>(path, true);
        }
    }

    /// <summary>
    /// 有効判定
    /// </summary>
    public bool enabled
    {
        // Once the count reaches zero the effect is disabled, and updateCount does nothing more
        // for it.
        get { return this.waitCount != 0; }
    }

    /// <summary>
    /// 規定ターン数
    /// </summary>
    public uint defaultWaitCount
    {
        get { return this._data.defaultCount; }
        protected set { this._data.defaultCount = value; }
    }

    /// <summary>
    /// ターン数
    /// </summary>
    public uint waitCount
    {
        get { return this._data.count; }
        protected set { this._data.count = value; }
    }

    /// <summary>
    /// ダンジョンシーン
    /// </summary>
    protected DungeonScene scene
    {
        get { return SingletonGameObject<GameSceneManager>.instance.currentScene as DungeonScene; }
    }

    /// <summary>
    /// 開始タスクの作成
    /// </summary>
    /// <param name="battleCharacter">戦闘キャラクタ</param>
    /// <returns>開始タスク</returns>
    public virtual ITask createTaskOnStart(AbstractBattleCharacter battleCharacter)
    {
        return null;
    }

    /// <summary>
    /// 継続タスクの作成
    /// </summary>
    /// <param name="battleCharacter">戦闘キャラクタ</param>
    /// <returns>継続タスク</returns>
    public virtual ITask createTaskOnContinue(AbstractBattleCharacter battleCharacter)
    {
        return null;
    }

    /// <summary>
    /// 終了タスクの作成
    /// </summary>
    /// <param name="battleCharacter">戦闘キャラクタ</param>
    /// <returns>終了タスク</returns>
    public virtual ITask createTaskOnEnd(AbstractBattleCharacter battleCharacter)
    {
        // The end task runs onCancel when it executes, so any stat change made in
        // createTaskOnStart must be undone in onCancel.
        return new Task(() =>
        {
            this.onCancel(battleCharacter);
        });
    }

    /// <param name="battleCharacter">戦闘キャラクタ</param>
    public virtual void onCancel(AbstractBattleCharacter battleCharacter)
    {
    }

    /// <summary>
    /// ターン数更新
    /// </summary>
    /// <param name="battleCharacter">戦闘キャラクタ</param>
    public virtual ITask updateCount(AbstractBattleCharacter battleCharacter)
    {
        // A disabled effect returns null, so the end task is produced only once.
        if (!this.enabled)
        {
            return null;
        }

        if (this.waitCount > 0)
        {
            this.waitCount--;
        }

        // Example: waitCount 3 gives continue, continue, and then end on the third call; a fourth
        // call returns null.
        if (this.waitCount > 0)
        {
            return this.createTaskOnContinue(battleCharacter);
        }
        return this.createTaskOnEnd(battleCharacter);
    }
}
