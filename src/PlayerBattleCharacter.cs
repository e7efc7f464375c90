/*
 * Player character that holds one accessory effect per type, applying and cancelling effects as
 * they are added, replaced or removed, and refreshing after each change. Each frame it spawns a
 * fairy while an enabled barrier effect exists. Barrier damage wears down that effect's
 * durability, and a broken shield removes the effect and sends the fairy to its exit animation.
 * Awake centres the camera look target horizontally, and Start picks the sprite from the bag
 * capacity level.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerBattleCharacter : AbstractBattleCharacter<PlayerBattleCharacterStatusLocalData>
{
	[SerializeField]
	PlayerSpriteReference _playerSprites;
	[SerializeField]
	Transform _cameraLookTarget;
	[SerializeField]
	Transform _fairyRoot;
	[SerializeField]
	DungeonFairy _fairyPrefab;

	DungeonFairy _fairy;
	Dictionary<AccessoryEffectType, AbstractAccessoryEffect> _accessoryEffects = new Dictionary<AccessoryEffectType, AbstractAccessoryEffect>();

	public Transform cameraLookTarget { get { return this._cameraLookTarget; } }
	public OrbContainer orbs { get { return this.status.orbs; } }
	public ICollection<AbstractAccessoryEffect> accessoryEffects { get { return this._accessoryEffects.Values; } }
	public DungeonFairy fairy { get { return this._fairy; } }

	public override void setup(IBattleCharacterData data, PlayerBattleCharacterStatusLocalData status = null)
	{
		base.setup(data, status);

		this.luckBase = SingletonGameObject<DataManager>.instance.system.defaultLuck;
	}

	/// <summary>
	/// 装飾品効果を追加する.
	/// </summary>
	public bool addAccessoryEffect(AbstractAccessoryEffect effect)
	{
		if (effect == null)
		{
			return false;
		}

		// A new type is always added; an existing one is replaced only by a superior effect, with
		// the old one cancelled first. An equal or weaker effect returns false and changes
		// nothing.
		var current = getAccessoryEffect(effect.type);
		bool changed = false;
		if (current != null)
		{
			if (effect.isSuperiorTo(current))
			{
				current.cancel(this);
				changed = true;
			}
		}
		else
		{
			changed = true;
		}
		if (changed)
		{
			_accessoryEffects[effect.type] = effect;
			effect.affect(this);
			refresh();
			return true;
		}

		return false;
	}

	/// <summary>
	/// 装飾品効果を削除する.
	/// </summary>
	public bool removeAccessoryEffect(AbstractAccessoryEffect effect)
	{
		if (effect == null)
		{
			return false;
		}
		var current = getAccessoryEffect(effect.type);
		// Removes only the exact instance stored for its type; another effect of the same type
		// returns false.
		if (current == effect)
		{
			effect.cancel(this);
			_accessoryEffects.Remove(effect.type);
			refresh();
			return true;
		}
		return false;
	}

	/// <summary>
	/// 装飾品効果を削除する.
	/// </summary>
	public void clearAccessoryEffects()
	{
		// Cancels each effect and refreshes before emptying the map.
		foreach (var effect in _accessoryEffects.Values)
		{
			effect.cancel(this);
		}
		refresh();
		_accessoryEffects.Clear();
	}

	/// <summary>
	/// タイプが一致する装飾品効果があるかを返す.
	/// </summary>
	public bool hasAccessoryEffect(AccessoryEffectType type)
	{
		return _accessoryEffects.ContainsKey(type);
	}

	/// <summary>
	/// タイプが一致する装飾品効果を返す.
	/// </summary>
	public AbstractAccessoryEffect getAccessoryEffect(AccessoryEffectType type)
	{
		if (_accessoryEffects.ContainsKey(type))
		{
			return _accessoryEffects[type];
		}
		return null;
	}
	public AccessoryEffect getAccessoryEffect<AccessoryEffect>(AccessoryEffectType type) where AccessoryEffect : AbstractAccessoryEffect
	{
		return getAccessoryEffect(type) as AccessoryEffect;
	}

	public override ITask createWaitForNormalAnimationTask()
	{
		return new Task(() =>
		{
			// Finishes only when the fairy, if present, is in its wait state and the player is in
			// its normal state.
			if (this._fairy != null && !this._fairy.isWaitAnimation)
			{
				return TaskResult.Continue;
			}
			return this.isNormalAnimation ? TaskResult.Finished : TaskResult.Continue;
		});
	}

	public ITask createThrowItemTask(AbstractItem item)
	{
		if (item == null)
		{
			return null;
		}
		var tasks = new TaskQueue();
		// The animation parameter is set when this step runs, and the thrown-item task is appended
		// at that point, so it follows the trigger.
		tasks.add(() =>
		{
			if (item.drinkable)
			{
				this.toDrinkParameter = true;
			}
			else
			{
				this.toJumpShortParameter = true;
			}
			tasks.add(this.createThrownItemTask(item));
		});
		return tasks;
	}

	protected override void Awake()
	{
		base.Awake();

		DebugUtil.assert(_playerSprites != null, "_playerSprites is null.");
		DebugUtil.assert(_cameraLookTarget != null, "_cameraLookTarget is null.");
		DebugUtil.assert(_fairyRoot != null, "_fairyRoot is null.");
		DebugUtil.assert(_fairyPrefab != null, "_fairyPrefab is null.");

		if (this.scene != null)
		{
			var camera = this.scene.mainCamera;
			// Viewport x 0.5 is the camera's horizontal centre; only the look target's x moves.
			var centerPoint = camera.ViewportToWorldPoint(new Vector3(0.5f, 0f, 0f));
			var lookPosition = this._cameraLookTarget.position;
			lookPosition.x = centerPoint.x;
			this._cameraLookTarget.position = lookPosition;
		}
	}

	protected override void Start()
	{
		base.Start();

		var playData = SingletonGameObject<DataManager>.instance.playData;
		this.sprite = _playerSprites.getSprite(playData.bagCapacityLevel);

		// Passing true makes a fairy for an effect that already exists start in wait, and no heal
		// effect plays.
		refreshFairy(true);
	}

	protected override void Update()
	{
		base.Update();

		refreshFairy();
	}

	private void refreshFairy(bool skipEnter = false)
	{
		var effect = this.getAccessoryEffect<BarrierAccessoryEffect>(AccessoryEffectType.Barrier);
		if (effect != null && effect.enabled)
		{
			spawnFairy(effect, skipEnter);
		}
	}

	private void spawnFairy(BarrierAccessoryEffect effect, bool skipEnter)
	{
		if (effect == null)
		{
			return;
		}
		// A fairy already bound to this same effect is kept; otherwise a new fairy instance is
		// created and bound.
		if (_fairy != null && _fairy.effect == effect)
		{
			return;
		}
		_fairy = Instantiate(_fairyPrefab);
		_fairy.transform.SetParent(_fairyRoot, false);
		_fairy.player = this;
		_fairy.effect = effect;

		// Otherwise a heal effect plays on the player as the fairy enters.
		if (skipEnter)
		{
			_fairy.forceWaitParameter = true;
		}
		else
		{
			scene.addEffect(ResourcePath.Effect.Heal, this);
		}
	}

	protected override uint onShieldDamage(uint damage)
	{
		var remain = base.onShieldDamage(damage);

		var effect = this.getAccessoryEffect<BarrierAccessoryEffect>(AccessoryEffectType.Barrier);
		if (effect != null)
		{
			// Subtracts the amount returned by the base shield handling from the barrier's
			// durability and sends the fairy to its back animation.
			if (remain >= 0)
			{
				effect.subtractDurability(remain);
				if (_fairy != null)
				{
					_fairy.toBackParameter = true;
				}
			}
			else
			{
				effect.addDurability((uint)-remain);
			}
		}
		return remain;
	}

	/// <summary>
	/// シールドの耐久力を減らし終えた時の通知.
	/// </summary>
	public override void onShieldBroken()
	{
		// Removing the effect first cancels it and refreshes, and onBroken then runs on the
		// removed effect. The fairy's back request is cleared, its exit is requested, and the
		// reference is dropped so that a later barrier gets a new fairy.
		var shield = this.getAccessoryEffect(AccessoryEffectType.Barrier);
		if (shield != null)
		{
			this.removeAccessoryEffect(shield);
			shield.onBroken(this);
			if (_fairy != null)
			{
				_fairy.toBackParameter = false;
				_fairy.toExitParameter = true;
				_fairy = null;
			}
		}
	}
}
