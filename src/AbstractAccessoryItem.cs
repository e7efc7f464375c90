/*
 * Accessory items each own one effect object, created in the constructor and replaced by a fresh
 * one when the item breaks or when its run-out task executes. Break notifications go through a
 * private delegate that is exposed as an event. The run-out path returns a task queue, so removing
 * the effect from the player and resetting it happen when the queue runs rather than at call time.
 */
using System;

public abstract class AbstractAccessoryItem : AbstractPortableItem
{
	//--------------------------------------------------------------------------------
	// Life cycle.
	//--------------------------------------------------------------------------------
	public AbstractAccessoryItem(ItemMasterData data=null) : base(data)
	{
		// The subclass's createEffect runs from the base constructor, before the subclass
		// constructor body, so overrides must not rely on fields that body sets.
		_associatedEffect = createEffect();
	}

	//--------------------------------------------------------------------------------
	// Accessors.
	//--------------------------------------------------------------------------------
	public event Action actionOnBroken
	{
		add {
			_actionOnBroken += value;
		}
		remove {
			_actionOnBroken -= value;
		}
	}

	//--------------------------------------------------------------------------------
	// Overrides.
	//--------------------------------------------------------------------------------
	public override bool throwable { get { return true; } }

	//--------------------------------------------------------------------------------
	public AbstractAccessoryEffect associatedEffect { get { return _associatedEffect; } }
	/// <summary>
	/// False when there is no effect as well as when the effect is disabled.
	/// </summary>
	public bool hasEnabledEffect { get { return _associatedEffect != null && _associatedEffect.enabled; } }

	//--------------------------------------------------------------------------------
	// Public methods.
	//--------------------------------------------------------------------------------
	public override ITask createTaskOnRunOut()
	{
		var taskList = new TaskQueue();
		// Deferred: the effect is taken off the player and replaced only when the queue executes.
		taskList.add(()=> {
			player.removeAccessoryEffect(associatedEffect);
			resetEffect();
		});
		return taskList;
	}
	//--------------------------------------------------------------------------------
	public virtual void onBroken()
	{
		// No null check is needed because the field starts as an empty delegate that callers
		// cannot remove. Subscribers run before the reset, so they still see the old effect.
		_actionOnBroken();
		resetEffect();
	}

	//--------------------------------------------------------------------------------
	// Privates.
	//--------------------------------------------------------------------------------
	protected abstract AbstractAccessoryEffect createEffect();

	//--------------------------------------------------------------------------------
	// Privates.
	//--------------------------------------------------------------------------------
	private Action _actionOnBroken = delegate {};
	//--------------------------------------------------------------------------------
	private AbstractAccessoryEffect _associatedEffect = null;

	//--------------------------------------------------------------------------------
	protected virtual void resetEffect()
	{
		_associatedEffect = createEffect();
	}
}
