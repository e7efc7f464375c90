/*
 * Base for units in battle. It keeps hp, shield, luck, element and status effects on a shared
 * BattleCharacterStatusLocalData and turns battle events into task queues for the scene to run.
 * setupInner must run before use, because nearly every accessor reads status. An attack goes
 * through createAttackedTask, which prices damage with modifyDamage, plays an effect, then applies
 * the damage through onDamage to the shield or to hp; onDead or onDamaged then drive the animator.
 * Status upkeep per count, after-act luck rolls and destruction after the down animation are all
 * built as tasks, and Update ticks the private queue.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class AbstractBattleCharacter : Character {
	[SerializeField]
	private Transform _effectRoot = null;

	[SerializeField]
	private Transform _itemRoot = null;

	[SerializeField]
	private DungeonItem _itemPrefab = null;

	/// <summary>
	/// Only onDead changes this, from true to false; nothing here sets it back.
	/// </summary>
	private bool _alive = true;
	private IBattleCharacterData _data;
	private BattleCharacterStatusLocalData _status;
	/// <summary>
	/// Replaced by data.hp in setupInner; 1 until then.
	/// </summary>
	private uint _maxHpBase = 1;
	private ElementType _element;
	private uint _luckBase = 0;
	/// <summary>
	/// Set by a successful luck roll in createTaskOnAfterAct and cleared by the last step of
	/// createTaskOnUpdateCount.
	/// </summary>
	private bool _lucky;
	/// <summary>
	/// Set by the animator hit event through onHit and cleared in Update whenever the normal
	/// animation plays.
	/// </summary>
	private bool _isHit;
	/// <summary>
	/// Advanced once per Update; destroyAfterDown is its only producer here.
	/// </summary>
	private TaskQueue _taskQueue = new TaskQueue();

	/// <summary>
	/// Takes x from the effect root but keeps the base y and z.
	/// </summary>
	public override Vector3 effectRootPosition { get {
		Vector3 p = base.effectRootPosition;
		p.x = this._effectRoot.position.x;
		return p;
	} }
	public IBattleCharacterData data{ get{ return this._data; } }
	public BattleCharacterStatusLocalData status{ get{ return this._status; } }
	public bool alive { get{ return this._alive; } }
	public uint maxHpBase { get{ return this._maxHpBase; } }
	public uint maxHpExtra { get{ return this.status.maxHpExtra; } set{ this.status.maxHpExtra = value; } }
	public uint maxHpExtraRatio { get{ return this.status.maxHpExtraRatio; } set{ this.status.maxHpExtraRatio = value; } }
	/// <summary>
	/// The flat extra is added to the base first, then MathUtil.addPercentage scales that sum by
	/// the ratio.
	/// </summary>
	public uint maxHp { get{ return MathUtil.addPercentage( this.maxHpBase + this.maxHpExtra, this.maxHpExtraRatio ); } }
	public uint hp {
		get{ return this.status.hp; }
		// Clamped to 0..maxHp on every write, so assigning more than the maximum stores maxHp.
		set{ this.status.hp = ( uint )Mathf.Clamp( ( int )value, 0, ( int )this.maxHp ); }
	}
	public float hpRatio { get{ return Mathf.Clamp01( ( float )this.hp / ( float )this.maxHp ); } }
	public uint maxShield {
		get{ return this.status.maxShield; }
		set{ this.status.maxShield = value; }
	}
	public uint shield {
		get{ return this.status.shield; }
		// Clamped to 0..maxShield, so with maxShield 0 any assignment stores 0.
		set{ this.status.shield = ( uint )Mathf.Clamp( ( int )value, 0, ( int )this.maxShield ); }
	}
	public float shieldRatio { get{ return Mathf.Clamp01( ( float )this.shield / ( float )this.maxShield ); } }
	public bool hasShield { get{ return 0 < this.shield; } }
	/// <summary>
	/// While any shield remains, these three report the shield instead of hp, so a bar bound to
	/// them switches back to hp once the shield reaches 0.
	/// </summary>
	public uint maxHpOrShield { get{ return this.hasShield ? this.maxShield : this.maxHp; } }
	public uint hpOrShield { get{ return this.hasShield ? this.shield : this.hp; } }
	public float hpOrShieldRatio { get{ return this.hasShield ? this.shieldRatio : this.hpRatio; } }

	public ElementType element { get{ return this._element; } set{ this._element = value; } }
	/// <summary>
	/// Null when the element has no weakness; modifyDamage compares incoming elements against this.
	/// </summary>
	public ElementType? weakness { get{ return this.element.getWeakness(); } }
	public int[] tolerances { get{ return this.status.tolerances; } }
	public int[] extraPowers { get{ return this.status.extraPowers; } }
	public uint luckBase { get{ return this._luckBase; } set{ this._luckBase = value; } }
	public int luckExtra { get{ return this.status.luckExtra; } set{ this.status.luckExtra = value; } }
	/// <summary>
	/// Signed sum floored at zero, so base 5 with extra -8 gives 0; createTaskOnAfterAct reads it
	/// as a percentage chance.
	/// </summary>
	public uint luck { get{ 
		int luck = ( int )this.luckBase + this.luckExtra;
		return luck > 0 ? ( uint )luck : 0;
	} }
	public bool lucky { get{ return this._lucky; } }
	public int criticalExtra { get{ return this.status.criticalExtra; } set{ this.status.criticalExtra = value; } }
	public StatusEffectContainer statusEffects { get{ return this.status.statusEffects; } }
	public bool canAct { get{ return !this.hasStatusEffect( StatusEffectType.CountStop ); } }

	/// <summary>
	/// Finishes as soon as a hit event has arrived since the last normal animation; otherwise it
	/// waits until no transition runs and the normal animation is back.
	/// </summary>
	public virtual ITask createWaitForNormalAnimationOrHitTask() {
		return new Task( ()=>{
			if( this._isHit ) {
				return TaskResult.Finished;
			}
			if( this.isInTransition || !this.isNormalAnimation ) {
				return TaskResult.Continue;
			}
			return TaskResult.Finished;
		} );
	}

	/// <summary>
	/// Builds the per-count upkeep without running it. It first waits for the normal animation,
	/// then calls updateCount on each enabled effect: buffs first, debuffs second, the rest last.
	/// After each effect the character is refreshed, and the effect is removed if it has disabled
	/// itself. Enabled is checked while building, so an effect disabled by an earlier one in the
	/// same count still gets its step.
	/// </summary>
	public virtual ITask createTaskOnUpdateCount() {
		TaskQueue tasks = new TaskQueue();
		tasks.add( this.createWaitForNormalAnimationTask() );
		System.Predicate<AbstractStatusEffect>[] predicates = new System.Predicate<AbstractStatusEffect>[]{
			( AbstractStatusEffect effect )=>{ return effect.isBuff; },
			( AbstractStatusEffect effect )=>{ return effect.isDebuff; },
		};
		// One list per predicate plus a final catch-all list; each effect goes only into the first
		// group it matches, so an effect that is neither buff nor debuff lands in the last list.
		List<AbstractStatusEffect>[] effectGroups = new List<AbstractStatusEffect>[predicates.Length + 1];
		for( int i = 0; i < effectGroups.Length; ++i ) {
			effectGroups[i] = new List<AbstractStatusEffect>();
		}
		foreach( AbstractStatusEffect effect in this.statusEffects ) {
			for( int j = 0; j < effectGroups.Length; ++j ) {
				if( j < predicates.Length ) {
					if( predicates[j]( effect ) ) {
						effectGroups[j].Add( effect );
						break;
					}
				} else {
					effectGroups[j].Add( effect );
					break;
				}
			}
		}
		foreach( List<AbstractStatusEffect> effects in effectGroups ) {
			// For create task before one status effect affects others.
			foreach( AbstractStatusEffect effect in effects ) {
				if( effect.enabled ) {
					tasks.add( effect.updateCount( this ) );
					tasks.add(()=>{
						this.refresh();
						// Checked when the step runs, after updateCount, so an effect that expired
						// on this count is dropped from the container.
						if( !effect.enabled ) {
							this.status.statusEffects.Remove( effect.type );
						}
					});
				}
			}
		}
		tasks.add(()=>{
			this._lucky = false;
		});
		return tasks;
	}

	/// <summary>
	/// An existing effect of the same type gets onCancel first. The new effect is then added, its
	/// visual played if it names one and its start task run. Finally the character is refreshed to
	/// re-clamp hp and shield, and a half-second pause is queued.
	/// </summary>
	public virtual ITask createTaskOnAddStatusEffect( AbstractStatusEffect effect ) {
		DebugUtil.assert( effect != null, "effect is null." );
		DebugUtil.assert( effect.type != StatusEffectType.Invalid, "effect type is invalid." );
		TaskQueue tasks = new TaskQueue();
		// Presence is tested when the queue is built, but the dictionary lookup inside the step
		// happens when it runs.
		if( this.statusEffects.ContainsKey( effect.type ) ) {
			tasks.add(()=>{
				this.statusEffects[effect.type].onCancel( this );
			});
		}
		tasks.add(()=>{
			this.statusEffects.Add( effect );
		});
		tasks.add(()=>{
			ResourcePath.Effect? type = effect.effect;
			if( type != null ) {
				this.scene.addEffect( type.Value, this );
			}
		});
		tasks.add( effect.createTaskOnStart( this ) );
		tasks.add(()=>{
			this.refresh();
		});
		tasks.addWait( 0.5f );
		return tasks;
	}

	/// <summary>
	/// Cancels, removes and refreshes only if the effect is present. The visual plays even when it
	/// is absent: Cure_Poison for poison and Buff for every other type.
	/// </summary>
	public virtual ITask createTaskOnCureStatusEffect( StatusEffectType type ) {
		DebugUtil.assert( type != StatusEffectType.Invalid, "effect type is invalid." );
		TaskQueue tasks = new TaskQueue();
		tasks.add(()=>{
			if( this.statusEffects.ContainsKey( type ) ) {
				this.statusEffects[type].onCancel( this );
				this.statusEffects.Remove( type );
				this.refresh();
			}
			if( type == StatusEffectType.Poison ) {
				this.scene.addEffect( ResourcePath.Effect.Cure_Poison, this );
			} else {
				this.scene.addEffect( ResourcePath.Effect.Buff, this );
			}
		});
		tasks.addWait( 0.5f );
		return tasks;
	}

	/// <summary>
	/// Returns null for a dead character, so callers must accept a null task. Outside the opening
	/// and tutorial, the step rolls luck as a percentage; on success it sets the lucky flag and
	/// appends the cut-in task to this same queue from inside the running step.
	/// </summary>
	public virtual ITask createTaskOnAfterAct() {
		if( !this._alive ) {
			return null;
		}
		TaskQueue tasks = new TaskQueue();
		// Check lucky cut-in.
		if( !this.scene.isOpeningOrTutorial ) {
			tasks.add(()=>{
				if( MathUtil.nextTrialByPercentage( this.luck ) ) {
					this._lucky = true;
					tasks.add( this.scene.createLuckyCutInTask( this ) );
				}
			});
		}
		return tasks;
	}

	/// <summary>
	/// Must run before any accessor that reads status. maxHpBase comes from data.hp, and refresh
	/// then re-clamps the stored hp and shield and marks the character dead if hp is 0.
	/// </summary>
	protected void setupInner( IBattleCharacterData data, BattleCharacterStatusLocalData status ) {
		DebugUtil.assert( data != null, "data is null." );
		DebugUtil.assert( status != null, "status is null." );
		this._data = data;
		this._status = status;
		this._maxHpBase = data.hp;
		this.refresh();
	}

	/// <summary>
	/// Entries that are present but disabled count as absent, here and in getStatusEffect.
	/// </summary>
	public bool hasStatusEffect( StatusEffectType type ) {
		return this.statusEffects.ContainsKey( type ) && this.statusEffects[type].enabled;
	}

	public AbstractStatusEffect getStatusEffect( StatusEffectType type ) {
		if( this.statusEffects.ContainsKey( type ) ) {
			AbstractStatusEffect effect = this.statusEffects[type];
			if( effect.enabled ) {
				return effect;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns null when the effect is missing or disabled, and also when it is not of the
	/// requested class.
	/// </summary>
	public StatusEffect getStatusEffect<StatusEffect>( StatusEffectType type ) where StatusEffect : AbstractStatusEffect {
		return this.getStatusEffect( type ) as StatusEffect;
	}

	/// <summary>
	/// Reassigning through the setters re-clamps after maxHp or maxShield change; onDead fires only
	/// once, because alive turns false.
	/// </summary>
	public virtual void refresh() {
		// To limit max hp, shield, etc...
		this.hp = this.hp;
		this.shield = this.shield;

		// Check dead.
		if( this.alive && this.hp == 0 ) {
			this.onDead();
		}
	}

	/// <summary>
	/// Scales outgoing power by this character's extra power for its own element, in percent. Extra
	/// -30 on power 100 gives ratio 0.7 and 70; extra -150 makes the ratio negative and returns 0.
	/// </summary>
	public virtual uint modifyPower( uint power ) {
		float ratio = 1.0f;
		ratio += this.extraPowers[( int )this._element] * 0.01f;
		if( 0.0f > ratio ) {
			return 0;
		}
		return ( uint )Mathf.RoundToInt( power * ratio );
	}

	public virtual DamageResult modifyDamage( uint power, ElementType element, uint critical = 0 ) {
		float ratio = 1.0f;

		// Weakness and reverse weakness.
		if( element == this.weakness ) {
			ratio += 0.01f * DataManager.instance.system.weaknessCorrection;
		} else if( element.getWeakness() == this._element ) {
			ratio -= 0.01f * DataManager.instance.system.reverseCorrection;
		}

		// Tolerance
		ratio -= this.tolerances[( int )element] * 0.01f;

		// No less 0.
		if( 0.0f > ratio ) {
			// A negative ratio gives zero damage, still flagged as a weakness hit when one
			// applies, and skips the critical roll.
			return new DamageResult( 0, element == this.weakness, false );
		}

		// Power converting.
		uint value = MathUtil.roundToUint( power * ratio );

		// Critical.
		bool isCritical = false;
		// Only positive damage is rolled for a critical, which multiplies it by 1.5 and rounds:
		// 130 becomes 195.
		if( 0 < value ) {
			if( MathUtil.nextTrialByPercentage( critical ) ) {
				isCritical = true;
				value = MathUtil.roundToUint( value * 1.5f );
			}
		}

		return new DamageResult( value, element == this.weakness, isCritical );
	}

	public virtual uint modifyCritical( uint critical ) {
		return MathUtil.roundToUint( ( int )critical + this.criticalExtra );
	}

	/// <summary>
	/// Damage, including the critical roll, is decided when the task is built; the effect plays
	/// first, and the damage is applied and shown afterwards.
	/// </summary>
	public ITask createAttackedTask( ResourcePath.Effect? effect, uint power, ElementType element, uint critical = 0 ) {
		TaskQueue tasks = new TaskQueue();
		DamageResult result = this.modifyDamage( power, element, critical );
		tasks.add( this.createEffectTask( effect, result ) );
		tasks.add(()=>{
			// onDamage may lower the figure: to 0 under Invincible, or to the hp actually lost
			// under Patience; the damage display shows that value. Zero damage skips onDamage, so
			// no back or down animation is triggered.
			if( 0 < result.damage ) {
				result.damage = this.onDamage( result.damage );
			}
			this.scene.addDamageEffect( this, result );
		});
		return tasks;
	}

	/// <summary>
	/// A remaining shield absorbs the whole hit; hp is touched only once the shield is already 0.
	/// </summary>
	public virtual uint onDamage( uint damage ) {
		if( this.hasStatusEffect( StatusEffectType.Invincible ) ) {
			return 0;
		}

		if( this.hasShield ) {
			return this.onShieldDamage( damage );
		}
		return this.onDirectDamage( damage );
	}

	public virtual void onShieldDamaged() {
	}

	public virtual void onShieldBroken() {
	}

	/// <summary>
	/// Sets the animator parameter for the back animation; shield hits do not call this.
	/// </summary>
	public virtual void onDamaged() {
		this.toBackParameter = true;
	}

	/// <summary>
	/// Also reached from refresh when hp has dropped to 0 outside onDirectDamage.
	/// </summary>
	public virtual void onDead() {
		this.hp = 0;
		this._alive = false;
		this.toDownParameter = true;
	}

	/// <summary>
	/// Queues a poll on the private queue that keeps returning Continue. Once the character is dead
	/// and a down or boss-down animation has reached a currentAnimationTime of 1, it destroys the
	/// game object.
	/// </summary>
	public void destroyAfterDown() {
		this._taskQueue.add(()=>{
			if( !this._alive ) {
				bool isDown = this.isDownAnimation || this.isDownBossAnimation;
				if( isDown && 1.0f <= this.currentAnimationTime ) {
					Destroy( this.gameObject );
					return TaskResult.Finished;
				}
			}
			return TaskResult.Continue;
		});
	}

	/// <summary>
	/// Returns null for a null or non-throwable item. The step spawns the item prefab under the
	/// item root and extends the queue to wait until that object is destroyed.
	/// </summary>
	public ITask createThrownItemTask( AbstractItem item ) {
		if( item == null ) {
			return null;
		}
		TaskQueue tasks = new TaskQueue();
		if( item.throwable ) {
			tasks.add(()=>{
				DungeonItem thrownItem = Instantiate( this._itemPrefab );
				thrownItem.transform.SetParent( this._itemRoot, false );
				thrownItem.setup( item );
				tasks.addWaitForDestroy( thrownItem );
			});
		}
		if( tasks.hasTasks ) {
			return tasks;
		}
		return null;
	}

	/// <summary>
	/// Same flow as the item overload, keyed by a sprite name; a null or empty name gives null.
	/// </summary>
	public ITask createThrownItemTask( string itemSprite ) {
		if( string.IsNullOrEmpty( itemSprite ) ) {
			return null;
		}
		TaskQueue tasks = new TaskQueue();
		tasks.add(()=>{
			DungeonItem thrownItem = Instantiate( this._itemPrefab );
			thrownItem.transform.SetParent( this._itemRoot, false );
			thrownItem.setup( itemSprite );
			tasks.addWaitForDestroy( thrownItem );
		});
		if( tasks.hasTasks ) {
			return tasks;
		}
		return null;
	}

	protected override void Awake() {
		base.Awake();
		DebugUtil.assert( this._effectRoot != null, "_effectRoot is null." );
		DebugUtil.assert( this._itemRoot != null, "_itemRoot is null." );
		DebugUtil.assert( this._itemPrefab != null, "_itemPrefab is null." );

		// Hooks onHit to every event handler on the animator object, which is what lets the wait
		// task finish on the hit frame.
		BattleCharacterEventHandler[] handlers = this.animator.GetComponents<BattleCharacterEventHandler>();
		foreach( BattleCharacterEventHandler handler in handlers ) {
			handler.actionOnHit += this.onHit;
		}
	}

	protected override void Update() {
		base.Update();
		// Clearing the flag during the normal animation limits a hit to the animation in which it
		// fired.
		if( this.isNormalAnimation ) {
			this._isHit = false;
		}
		this._taskQueue.update();
	}

	protected virtual void onHit() {
		this._isHit = true;
	}

	protected virtual uint onDirectDamage( uint damage ) {
		if( this.hasStatusEffect( StatusEffectType.Invincible ) ) {
			return 0;
		}

		uint result = damage;
		uint hp = this.hp;
		// When damage reaches hp, Patience leaves 1 hp and reports only what was lost: hp 30 with
		// damage 50 gives hp 1 and returns 29. Without Patience, hp becomes 0 and the full damage
		// is returned, even above hp.
		if( this.hp > damage ) {
			this.hp -= damage;
		} else if( this.hasStatusEffect( StatusEffectType.Patience ) ) {
			this.hp = 1;
			result = hp - this.hp;
		} else {
			this.hp = 0;
		}
		if( this.hp == 0 ) {
			this.onDead();
		} else {
			this.onDamaged();
		}
		return result;
	}

	protected virtual uint onShieldDamage( uint damage ) {
		if( this.hasStatusEffect( StatusEffectType.Invincible ) ) {
			return 0;
		}

		uint result = damage;
		// Damage beyond the remaining shield is not passed on to hp, yet the full amount is
		// returned.
		if( this.shield > damage ) {
			this.shield -= damage;
		} else {
			this.shield = 0;
		}
		if( this.shield == 0 ) {
			this.onShieldBroken();
		} else {
			this.onShieldDamaged();
		}
		return result;
	}

	/// <summary>
	/// Plays the given effect, or the scene's hit effect for this result when none is given, and
	/// holds the queue until the spawned effect is destroyed; a null spawn adds no wait.
	/// </summary>
	private ITask createEffectTask( ResourcePath.Effect? type, DamageResult result ) {
		TaskQueue tasks = new TaskQueue();
		tasks.add(()=>{
			AnimatorEffect effect = null;
			if( type != null ) {
				effect = this.scene.addEffect( type.Value, this );
			} else {
				effect = this.scene.addHitEffect( this, result );
			}
			if( effect != null ) {
				tasks.addWaitForDestroy( effect );
			}
		});
		return tasks;
	}
}
