/*
 * Base class for an enemy's battle action. It wraps one enemy and its master row, counts the uses
 * that remain and a repeating cycle counter, and builds the task chains that play the action.
 * Subclasses override createActionTask: each first adds the base task, which is a thrown-item
 * animation when the master names an item sprite, and then adds its own step, which picks an
 * animation through createAnimationTask and applies damage or healing. available combines the
 * stock limit with shouldBeIgnored. update advances the stock and the cycle counter once per call.
 */
using System;
using UnityEngine;

/// <summary>
/// 敵行動基底
/// </summary>
public abstract class AbstractEnemyAction
{
    private EnemyBattleCharacter _enemy;
    private EnemyActionMasterData _master;
    /// <summary>
    /// Set by update only on the call that completes a cycle of master.variableCount calls. It is
    /// cleared on the next update or by resetVariable.
    /// </summary>
    private bool _variable = false;
    /// <summary>
    /// Remaining uses. It starts at master.stock, and each update call decrements it until it
    /// reaches zero.
    /// </summary>
    private uint _stock = 0;
    /// <summary>
    /// Counts update calls within the current cycle. It goes back to 0 when it reaches
    /// master.variableCount.
    /// </summary>
    private uint _variableCount = 0;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="enemy">敵キャラクタ</param>
    /// <param name="master">マスタデータ</param>
    public AbstractEnemyAction(EnemyBattleCharacter enemy, EnemyActionMasterData master)
    {
        _enemy = enemy;
        _master = master;
        _stock = master.stock;
    }

    /// <summary>
    /// 敵キャラクタ
    /// </summary>
    public EnemyBattleCharacter enemy
    {
        get { return _enemy; }
    }

    /// <summary>
    /// マスタデータ
    /// </summary>
    public EnemyActionMasterData master
    {
        get { return _master; }
    }
    
    /// <summary>
    /// 行動名
    /// </summary>
    public string name
    {
        get { return _master.name; }
    }

    /// <summary>
    /// 属性
    /// </summary>
    public ElementType element
    {
        get { return _enemy.element; }
    }

    /// <summary>
    /// 状態異常補正
    /// </summary>
    public StatusEffectType additionalEffectTrigger
    {
        get { return _master.additionalEffectTrigger; }
    }

    /// <summary>
    /// ステータス効果
    /// </summary>
    public StatusEffectMasterData statusEffect
    {
        get { return _master.statusEffect; }
    }

    /// <summary>
    /// ストックの有無
    /// </summary>
    public bool hasStock
    {
        // A master stock of 0 means the action has no use limit; otherwise the action is usable
        // only while uses remain. Example: stock 2 becomes unusable after two update calls.
        get { return (_master.stock == 0) || (_stock != 0); }
    }

    /// <summary>
    /// ストック数
    /// </summary>
    public uint stock
    {
        get { return _stock; }
    }

    /// <summary>
    /// ヴァリアブル状態
    /// </summary>
    public bool variable
    {
        get { return _variable; }
    }

    /// <summary>
    /// ヴァリアブル消化数
    /// </summary>
    public uint variableCount
    {
        get { return _variableCount; }
    }

    /// <summary>
    /// ヴァリアブル行動名
    /// </summary>
    public string variableAction
    {
        get { return _master.variableAction; }
    }

    /// <summary>
    /// 行動可否
    /// </summary>
    public bool available
    {
        // An action is unavailable once its stock runs out, or when shouldBeIgnored rejects it.
        get { return this.hasStock && (!this.shouldBeIgnored()); }
    }

    /// <summary>
    /// ダンジョンシーン
    /// </summary>
    protected DungeonScene scene
    {
        // The as cast gives null when the current scene is not a DungeonScene, so player and every
        // scene call need a dungeon scene to be active.
        get { return SingletonGameObject<GameSceneManager>.instance.currentScene as DungeonScene; }
    }

    /// <summary>
    /// プレイヤー
    /// </summary>
    protected PlayerBattleCharacter player
    {
        get { return this.scene.playerBattleCharacter; }
    }

    /// <summary>
    /// 状態異常補正の発動による値補正
    /// </summary>
    /// <param name="value">値</param>
    /// <param name="correction">補正値(%)</param>
    /// <returns>補正後の値</returns>
    public virtual uint correctValueByTrigger(uint value, uint correction)
    {
        return this.correctValueByTrigger(value, correction, this.additionalEffectTrigger);
    }

    /// <summary>
    /// 状態異常補正の発動による値補正
    /// </summary>
    /// <param name="value">値</param>
    /// <param name="correction">補正値(%)</param>
    /// <param name="trigger">状態異常補正</param>
    /// <returns>補正後の値</returns>
    public virtual uint correctValueByTrigger(uint value, uint correction, StatusEffectType trigger)
    {
        // The correction applies only while the player currently has the trigger effect; otherwise
        // the value is returned unchanged.
        if (this.player.hasStatusEffect(trigger))
        {
            return MathUtil.multiplyByPercentage(value, correction);
        }
        return value;
    }

    /// <returns>無視対象かの可否</returns>
    public virtual bool shouldBeIgnored()
    {
        // An action that would reapply an effect its target already has is skipped, unless the
        // master allows overwriting.
        if ((!this.master.allowOverwriting) && this.isOverwritingStatusEffect())
        {
            return true;
        }
        return false;
    }
    
    /// <returns>既存効果上書きの可否</returns>
    public virtual bool isOverwritingStatusEffect()
    {
        if (this.statusEffect == null)
        {
            return false;
        }

        // Only the Player and MySelf targets are checked for an existing effect; any other target
        // yields false.
        AbstractBattleCharacter target = null;
        switch (this.master.effectTarget)
        {
            case EnemyActionTarget.Player: target = this.player; break;
            case EnemyActionTarget.MySelf: target = this.enemy; break;
            default: break;
        }
        return (target != null) && target.hasStatusEffect(this.statusEffect.type);
    }

    /// <summary>
    /// 行動タスク作成
    /// </summary>
    /// <returns>行動タスク</returns>
    public virtual ITask createActionTask()
    {
        var tasks = new TaskQueue();

        // 投擲アイテム
        tasks.add(() =>
        {
            // The thrown-item task is looked up when this step runs and is appended to the same
            // queue, so it plays after this step. The jump flag is set only when an item task
            // exists.
            var task = this.enemy.createThrownItemTask(this.master.itemSprite);
            if (task != null)
            {
                this.enemy.toJumpShortParameter = true;
                tasks.add(task);
            }
        });

        return tasks;
    }

    /// <summary>
    /// ステータス効果
    /// </summary>
    /// <returns>ステータス効果</returns>
    public virtual ITask createStatusEffectTask()
    {
        if (this._master == null)
        {
            return null;
        }

        // The effect is built from the master's status effect data. A null effect, or a target
        // other than Player or MySelf, produces no task.
        var effect = StatusEffectFactory.createStatusEffect(this.statusEffect);
        if (effect == null)
        {
            return null;
        }

        switch (this._master.effectTarget)
        {
            case EnemyActionTarget.Player: return this.player.createTaskOnAddStatusEffect(effect);
            case EnemyActionTarget.MySelf: return this.enemy.createTaskOnAddStatusEffect(effect);
            default: return null;
        }
    }

    /// <summary>
    /// 次の乱数パワーの取得
    /// </summary>
    /// <returns>次のパワー</returns>
    public virtual uint getNextRandomPower()
    {
        // The int overload of Random.Range excludes its upper bound, so adding 1 makes maxPower
        // reachable. Example: min 10 and max 20 yield 10 to 20 inclusive.
        return (uint)UnityEngine.Random.Range((int)this.enemy.minPower, (int)this.enemy.maxPower + 1);
    }

    /// <summary>
    /// 次の乱数パワー(補正込み)の取得
    /// </summary>
    /// <returns>次のパワー</returns>
    public virtual uint getNextModifiedRandomPower()
    {
        // The enemy's power modifiers are applied after the roll, so a subclass override of
        // getNextRandomPower is scaled before these modifiers.
        return this.enemy.modifyPower(this.getNextRandomPower());
    }

    /// <summary>
    /// 行動更新
    /// </summary>
    public virtual void update()
    {
        if (this._stock > 0)
        {
            this._stock--;
        }

        this._variable = false;
        this._variableCount++;
        // With a master variableCount of 3, calls one and two leave variable false, and call three
        // sets it true and restarts the count. A variableCount of 0 makes every call set it true.
        if (this._variableCount >= this._master.variableCount)
        {
            this._variableCount = 0;
            this._variable = true;
        }
    }

    /// <summary>
    /// ヴァリアブルのリセット
    /// </summary>
    public virtual void resetVariable()
    {
        this._variable = false;
    }

    /// <summary>
    /// アニメーションタスクの作成
    /// </summary>
    /// <param name="defaultAnimation">デフォルトアニメーション種別</param>
    /// <returns>アニメーションタスク</returns>
    protected virtual ITask createAnimationTask(EnemyActionAnimation defaultAnimation)
    {
        var tasks = new TaskQueue();
        var animationType = this.master.animation;
        // A master animation of Default defers to the subclass's default; if that is also Default,
        // nothing is queued.
        if (animationType == EnemyActionAnimation.Default)
        {
            animationType = defaultAnimation;
        }

        switch (animationType)
        {
            case EnemyActionAnimation.Default: break;
            case EnemyActionAnimation.None: break;
            case EnemyActionAnimation.Attack:
            {
                tasks.add(() => { this.enemy.toAttackParameter = true; });
                break;
            }
            // Fight queues three steps: the miss-attack animation, a 0.1 s wait, and then the
            // enemy's wait-for-normal-animation-or-hit task.
            case EnemyActionAnimation.Fight:
            {
                tasks.add(() => { this.enemy.toMissAttackParameter = true; });
                tasks.addWait(0.1f);
                tasks.add(this.enemy.createWaitForNormalAnimationOrHitTask());
                break;
            }
            case EnemyActionAnimation.Jump:
            {
                tasks.add(() => { this.enemy.toJumpShortParameter = true; });
                break;
            }
            case EnemyActionAnimation.Drink:
            {
                tasks.add(() => { this.enemy.toDrinkParameter = true; });
                break;
            }
            default:
            {
                DebugUtil.assert(false, "Unexpected Type: " + animationType);
                break;
            }
        }

        // Returns null instead of an empty queue when no animation was chosen.
        return tasks.hasTasks ? tasks : null;
    }
}
