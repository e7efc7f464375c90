/*
 * Gathers hit callbacks through an event and invokes all of them when onHit is called.
 */
using UnityEngine;
using System;

public class BattleCharacterEventHandler : MonoBehaviour
{
	/// <summary>
	/// Starts as an empty delegate so onHit can invoke it even with no subscribers.
	/// </summary>
	private Action _actionOnHit = () => {};
	public event Action actionOnHit
	{
		add
		{
			_actionOnHit += value;
		}
		remove
		{
			_actionOnHit -= value;
		}
	}
	
	public void onHit()
	{
		_actionOnHit();
	}
}
