/*
 * Drives the fairy that accompanies a barrier effect through animator bools. Each Update clears
 * requests according to the current state and requests the exit animation once the player is dead
 * or the effect is missing or disabled. When the exit animation has played to its end, the object
 * is destroyed. Setting effect picks a sprite from one of two arrays by the effect's level.
 */
using UnityEngine;

public class DungeonFairy : AbstractCharacter
{
	const string Bool_forceWait = "forceWait";
	const string Bool_toExit = "toExit";
	const string Bool_toBack = "toBack";

	PlayerBattleCharacter _player;
	public PlayerBattleCharacter player
	{
		get
		{
			return _player;
		}
		set
		{
			_player = value;
		}
	}

	BarrierAccessoryEffect _effect;
	public BarrierAccessoryEffect effect
	{
		get
		{
			return _effect;
		}
		set
		{
			_effect = value;
			refreshSprite();
		}
	}

	/// <summary>
	/// True only while a player is set and alive and an effect is set and enabled; when false,
	/// Update requests the exit animation.
	/// </summary>
	public bool enabledEffect
	{
		get
		{
			if (_player == null || !_player.alive)
			{
				return false;
			}

			if (_effect == null || !_effect.enabled)
			{
				return false;
			}

			return true;
		}
	}

	public bool isWaitAnimation { get { return this.currentAnimatorState.IsName("Fairy_Wait"); } }
	public bool isEnterAnimation { get { return this.currentAnimatorState.IsName("Fairy_Enter"); } }
	public bool isExitAnimation { get { return this.currentAnimatorState.IsName("Fairy_Exit"); } }
	public bool isBackAnimation { get { return this.currentAnimatorState.IsName("Fairy_Back"); } }

	public override bool isNormalAnimation
	{
		get
		{
			return this.isWaitAnimation;
		}
	}

	public bool forceWaitParameter
	{
		get
		{
			return animator.GetBool(Bool_forceWait);
		}
		set
		{
			animator.SetBool(Bool_forceWait, value);
		}
	}
	public bool toExitParameter
	{
		get
		{
			return animator.GetBool(Bool_toExit);
		}
		set
		{
			animator.SetBool(Bool_toExit, value);
		}
	}
	public bool toBackParameter
	{
		get
		{
			return animator.GetBool(Bool_toBack);
		}
		set
		{
			animator.SetBool(Bool_toBack, value);
		}
	}

	[SerializeField]
	Sprite[] _fairySprites = new Sprite[0];
	[SerializeField]
	Sprite[] _instantFairySprites = new Sprite[0];

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void Update()
	{
		base.Update();

		// In the wait state the force-wait request is cleared; in any other state the exit and
		// back requests are cleared, so each request is dropped once the animator has left wait.
		if (this.isNormalAnimation)
		{
			forceWaitParameter = false;
		}
		else
		{
			this.toExitParameter = false;
			this.toBackParameter = false;
		}
		if (this.isExitAnimation)
		{
			// アニメ終わり後、時間切れで場合はDestroy.
			if (this.currentAnimationTime >= 1)
			{
				Destroy(this.gameObject);
			}
		}
		else if (!this.enabledEffect)
		{
			this.toExitParameter = true;
		}
	}

	private void refreshSprite()
	{
		if (_effect == null)
		{
			return;
		}
		Sprite sprite = null;
		// hasAssociatedItem selects _fairySprites, otherwise _instantFairySprites is used.
		var sprites = _effect.hasAssociatedItem ? _fairySprites : _instantFairySprites;
		// Keeps the last non-null sprite among the first level entries: level 3 with [a, null, c]
		// gives c, level 2 with [a, null] gives a, level 0 gives null.
		for (uint i = 0; i < _effect.level; i++)
		{
			if (i >= sprites.Length)
			{
				break;
			}
			if (sprites[i] != null)
			{
				sprite = sprites[i];
			}
		}
		this.sprite = sprite;
	}
}
