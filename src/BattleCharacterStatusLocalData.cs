/*
 * Serializable holder for a battle character's changing values. Every property is a plain get/set
 * with no clamping or checks, so callers must keep relations such as shield not exceeding
 * maxShield themselves. The two per-element arrays are sized once, when the object is created,
 * from the count of ElementType values. Their getters hand out the arrays themselves, so callers
 * edit them in place.
 */
using UnityEngine;
using System;

/// <summary>
/// Battle status that changes during a run: hp, shield, bonuses and status effects. Tolerances and
/// extra powers are indexed by ElementType.
/// </summary>
[Serializable]
public class BattleCharacterStatusLocalData {
	//========================================
	// フィールド
	//========================================
	[SerializeField]
	uint _hp = 0;

	[SerializeField]
	uint _maxHpExtra = 0;

	[SerializeField]
	uint _maxHpExtraRatio = 0;

	[SerializeField]
	uint _maxShield = 0;

	/// <summary>
	/// Stored separately from maxShield and never checked against it here, so a caller can set
	/// shield above maxShield.
	/// </summary>
	[SerializeField]
	uint _shield = 0;

	[SerializeField]
	int _criticalExtra = 0;

	[SerializeField]
	int _luckExtra = 0;

	/// <summary>
	/// One slot for each ElementType value, and every entry starts at zero.
	/// </summary>
	[SerializeField]
	int[] _tolerances = new int[Enum.GetValues(typeof(ElementType)).Length];

	[SerializeField]
	int[] _extraPowers = new int[Enum.GetValues(typeof(ElementType)).Length];

	[SerializeField]
	StatusEffectContainer _statusEffects = new StatusEffectContainer();

	//========================================
	// プロパティ
	//========================================
	public uint hp {
		set { _hp = value; }
		get { return _hp; }
	}

	public uint maxHpExtra {
		set { _maxHpExtra = value; }
		get { return _maxHpExtra; }
	}

	public uint maxHpExtraRatio {
		set { _maxHpExtraRatio = value; }
		get { return _maxHpExtraRatio; }
	}

	public uint maxShield {
		set { _maxShield = value; }
		get { return _maxShield; }
	}

	public uint shield {
		set { _shield = value; }
		get { return _shield; }
	}

	public int criticalExtra {
		set { _criticalExtra = value; }
		get { return _criticalExtra; }
	}

	public int luckExtra {
		set { _luckExtra = value; }
		get { return _luckExtra; }
	}

	/// <summary>
	/// Returns the array itself rather than a copy, so a write through this property changes this
	/// object's data.
	/// </summary>
	public int[] tolerances {
		get { return _tolerances; }
	}

	public int[] extraPowers {
		get { return _extraPowers; }
	}

	/// <summary>
	/// Only a getter exists, so the container is never swapped out, though its contents can still
	/// change.
	/// </summary>
	public StatusEffectContainer statusEffects {
		get { return _statusEffects; }
	}
}
