/*
 * Runs an enemy's turn logic. setup registers every action named by the data's action patterns
 * plus each action reachable through their variableAction chains, and keeps a weighted pattern
 * list. Each act task counts a wait counter down; at zero it picks an action by weight among
 * patterns whose level and hp conditions hold. It then queues fade-in, name cut-in, action,
 * status-effect and fade-out tasks, and rerolls the counter.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyBattleCharacter : AbstractBattleCharacter<EnemyBattleCharacterStatusLocalData>
{
	/// <summary>
	/// Pairs an action key with its master pattern data, which supplies the weight and the level
	/// and hp conditions.
	/// </summary>
	private class EnemyActionPattern
	{
		private string _action { get; set; }
		private EnemyMasterData.EnemyActionPattern _data { get; set; }

		public EnemyActionPattern(string action, EnemyMasterData.EnemyActionPattern data)
		{
			_action = action;
			_data = data;
		}

		public string action { get { return _action; } }
		public EnemyMasterData.EnemyActionPattern data { get { return _data; } }
		public uint weight { get { return _data.actionWeight; } }
	}

	private List<EnemyActionPattern> _actionPatterns = new List<EnemyActionPattern>();
	private Dictionary<string, AbstractEnemyAction> _actions = new Dictionary<string, AbstractEnemyAction>();

	public IEnemyBattleCharacterData data { get { return base.data as IEnemyBattleCharacterData; } }
	public Vector3 statusPosition { get { return transform.position + new Vector3(0f, 3f, 0f); } }
	public uint actionWaitCount
	{
		get
		{
			return status.actionWaitCount;
		}
		set
		{
			status.actionWaitCount = value;
		}
	}
	
	public uint minPower { get { return data.minPower; } }
	public uint maxPower { get { return data.maxPower; } }

	public override void setup(IBattleCharacterData data, EnemyBattleCharacterStatusLocalData status = null)
	{
		DebugUtil.assert(data != null, "data is null.");
		DebugUtil.assert(data is IEnemyBattleCharacterData, "data is not IEnemyBattleCharacterData: " + data.GetType());

		base.setup(data, status);

		var enemyData = data as IEnemyBattleCharacterData;
		this.element = enemyData.element;

		// A passed-in status keeps its saved wait count; only a freshly created one gets a random
		// count.
		if (status == null)
		{
			this.actionWaitCount = this.nextActionWaitCount();
		}
		this.sprite = getSprite();

		foreach (var actionPattern in enemyData.actionPatterns)
		{
			if (actionPattern == null)
			{
				continue;
			}

			var actionKey = actionPattern.actionKey; 
			if (string.IsNullOrEmpty(actionKey))
			{
				continue;
			}
			// A key that is already registered returns the existing action, so two patterns can
			// share one action instance.
			var action = addAction(actionKey);
			if (action != null)
			{
				var pattern = new EnemyActionPattern(actionKey, actionPattern);
				_actionPatterns.Add(pattern);
			}

			// Registers the actions reachable through variableAction so that getFinalAction can
			// later find them with getAction.
			while (action != null)
			{
				var variableActionKey = action.variableAction;
				// A chain that loops back to a registered action ends there.
				action = (string.IsNullOrEmpty(variableActionKey) || getAction(variableActionKey) != null) ? null : this.addAction(variableActionKey);
			}
		}
		DebugUtil.assert(_actionPatterns.Count > 0, "No Enemy Actions.");
	}

	public virtual ITask createTaskOnAct()
	{
		if (!alive)
		{
			return null;
		}
		var tasks = new TaskQueue();
		// This first step runs at act time and appends the later steps to the same queue, so what
		// is queued depends on the state at that moment.
		tasks.add(() =>
		{
			// A wait count of 2 becomes 1 and nothing happens; a count of 1 becomes 0 and the
			// enemy acts in the same turn; a count already at 0 acts without decrementing.
			if (this.canAct && this.actionWaitCount > 0)
			{
				this.actionWaitCount -= 1;
			}
			if (this.actionWaitCount == 0 && this.canAct)
			{
				tasks.add(this.createWaitForNormalAnimationTask());
				var action = this.getNextAction();
				if (action != null)
				{
					action.update();

					tasks.add(this.scene.createFadeInTask());
					tasks.add(() =>
					{
						this.scene.addActionNameCutIn(action.name);
					});
					tasks.add(action.createActionTask());
					tasks.add(action.createStatusEffectTask());
					// Deferred into its own queued step, so the player's state is read when that
					// step runs, not when the queue is built.
					tasks.add(() =>
					{
						// 主人公が死んでいたら、終わりのアニメーションを待つ.
						var player = this.scene.playerBattleCharacter;
						if (!player.alive)
						{
							tasks.add(player.createWaitForEndOfUniqueAnimationTask());
						}
						tasks.add(this.scene.createFadeOutTask());
					});
				}
				// Queued whether or not an action was found, so reaching zero always rerolls the
				// counter.
				tasks.add(() =>
				{
					this.actionWaitCount = this.nextActionWaitCount();
				});
			}
		});
		return tasks;
	}
	
	/// <summary>
	/// 死亡時処理.
	/// </summary>
	public override void onDead()
	{
		base.onDead();

		if (data.isSpecialBoss)
		{
			// 特殊ボスは固有のアニメーションがあるので、それに任す.
			toDownParameter = false;
			toBackParameter = true;
		}
		else
		{
			// 死亡SE再生.
			SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Battle_Enemy_Diappear);
		}
	}

	private AbstractEnemyAction getNextAction()
	{
		// 重み有効アクションが調査.
		var validActions = new List<EnemyActionPattern>();
		// A pattern qualifies when its chain has an available action, its weight is nonzero, the
		// level is at least actionLevel, and the hp percent is at most actionHpRatio; e.g. an
		// hpRatio of 0.4 passes a ratio of 50 but not one of 30.
		foreach (var pattern in _actionPatterns)
		{
			var action = getAction(pattern.action);
			action = getFinalAction(action);
			if (action == null) { continue; }
			if (pattern.weight == 0) { continue; }
			var data = pattern.data;
			if (this.data.level < data.actionLevel) { continue; }
			if (this.hpRatio * 100f > data.actionHpRatio) { continue; }
			validActions.Add(pattern);
		}
		// With nothing qualifying, the first pattern is used regardless of its conditions, and it
		// still yields null if nothing in its chain is available.
		if (validActions.Count <= 0)
		{
			var fallbackAction = getAction(_actionPatterns[0].action);
			return getFinalAction(fallbackAction, true);
		}

		// 重み抽選アクションの調査.
		var weights = new float[validActions.Count];
		for (var i = 0; i < validActions.Count; i++)
		{
			weights[i] = validActions[i].weight;
		}
		// An index outside the list returns null, so the enemy takes no action this turn, though
		// the counter is still rerolled.
		var index = MathUtil.nextTrialByWeight(weights);
		if (index < 0 || index >= validActions.Count)
		{
			return null;
		}
		var nextAction = getAction(validActions[index].action);
		// resetVariable is passed only for the chosen action, so only its chain is reset; the scan
		// above leaves chains untouched.
		return getFinalAction(nextAction, true);
	}

	private uint nextActionWaitCount()
	{
		// The integer Random.Range excludes its max, so +1 makes maxCount reachable: min 1 and max
		// 3 give 1, 2 or 3.
		return (uint)Random.Range((int)data.minCount, (int)data.maxCount + 1);
	}

	private Sprite getSprite()
	{
		var spriteReferenceModels = new ResourcePath.Reference[]
		{
			ResourcePath.Reference.CharacterSpriteReference,
		};
		Sprite sprite = null;
		// Tries the reference tables first; if none maps the sprite key, a sprite is loaded
		// directly from the enemy sprite path.
		foreach (var model in spriteReferenceModels)
		{
			var referencePath = ResourcePath.getPath(model);
			var spriteReference = SingletonGameObject<ResourceManager>.instance.load<SpriteReferenceTable>(referencePath);
			spriteReference.TryGetValue(data.sprite, out sprite);
			if (sprite != null)
			{
				return sprite;
			}
		}

		var path = ResourcePath.getEnemySpritePath(data.sprite);
		return SingletonGameObject<ResourceManager>.instance.load<Sprite>(path);
	}

	private AbstractEnemyAction getAction(string key)
	{
		AbstractEnemyAction action = null;
		if (_actions.TryGetValue(key, out action))
		{
			return action;
		}
		return null;
	}

	private AbstractEnemyAction addAction(string actionKey)
	{
		if (string.IsNullOrEmpty(actionKey))
		{
			return null;
		}

		var model = EnemyActionFactory.getMasterData(actionKey);
		DebugUtil.assert(model != null, "EnemyActionMasterData is not found: " + actionKey);
		// Stored under model.key from the master data rather than under actionKey; a key already
		// present returns the existing instance.
		var action = getAction(model.key);
		if (action == null)
		{
			action = EnemyActionFactory.createEnemyAction(this, model);
			_actions[model.key] = action;
		}
		return action;
	}
	
	/// <summary>
	/// 有効な行動を取得する.
	/// </summary>
	private AbstractEnemyAction getFinalAction(AbstractEnemyAction action, bool resetVariable = false)
	{
		if (action == null)
		{
			return null;
		}

		// Walks the variableAction chain and returns the last available action: A (available) then
		// B (unavailable) then C (available) gives C; with only A available it gives A; with none
		// available it gives null.
		AbstractEnemyAction result = null;
		if (action.available)
		{
			result = action;
		}
		while (action != null && action.variable)
		{
			// When resetting, every variable action along the chain has resetVariable called
			// before the walk moves on.
			if (resetVariable)
			{
				action.resetVariable();
			}
			action = getAction(action.variableAction);
			if (action != null && action.available)
			{
				result = action;
			}
		}
		return result;
	}
}
