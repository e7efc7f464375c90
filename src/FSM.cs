/*
 * Integer-keyed state machine. States are registered with Add, and because the class implements
 * IEnumerable, collection-initializer syntax also works. Each update() either enters the initial
 * state or performs a transition a state requested through nextKey, then ticks the current state.
 * A transition runs exit on the old state and then initialize and enter on the new one, and each
 * callback first receives the owner, so states follow owner changes. The two shorter generic forms
 * set OwnerBase, and then State, to the owner type.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ステートマシン.
/// </summary>
public class FSM<Owner, State, OwnerBase> : IEnumerable, IEnumerable<KeyValuePair<int, State>> where Owner : class, OwnerBase where State : AbstractState<OwnerBase> where OwnerBase : class
{
	//=========================================================================
	// ■ Public
	//=========================================================================
	//-------------------------------------------------------------------------
	// static methods
	//-------------------------------------------------------------------------
	// コンストラクタ
	public FSM(Owner owner)
	{
		_owner = owner;
	}

	//-------------------------------------------------------------------------
	// IEnumerable
	//-------------------------------------------------------------------------
	IEnumerator IEnumerable.GetEnumerator()
	{
		return _states.GetEnumerator();
	}

	//-------------------------------------------------------------------------
	// property
	//-------------------------------------------------------------------------
	// オーナー
	public Owner owner
	{
		get { return _owner; }
		set { _owner = value; }
	}

	// 現在のステート
	public State currentState
	{
		get { return _currentState; }
	}

	/// <summary>
	/// This key is entered only while no state is current, so changing it later has effect only if
	/// the current state becomes null again.
	/// </summary>
	public int initialKey
	{
		get { return _initialKey; }
		set { _initialKey = value; }
	}

	public int currentKey
	{
		get { return _currentKey; }
	}

	//-------------------------------------------------------------------------
	// method
	//-------------------------------------------------------------------------
	// IEnumerable
	public IEnumerator<KeyValuePair<int, State>> GetEnumerator()
	{
		return _states.GetEnumerator();
	}

	// 追加
	public void Add(int key, State state)
	{
		// Like Dictionary.Add, this throws on a duplicate key.
		_states.Add(key, state);
	}
 
	// StateMachine を更新
	public void update()
	{
		// 現在のステートがなければ初期ステートへ変更する
		if (_currentState == null)
		{
			// skipSameKey is false because both keys start at 0; with the default initial key of
			// 0, the same-key check would otherwise return before entering.
			changeState(_initialKey, false);
		}
		else if (_currentState.hasNextKey)
		{
			// 状態を変更している
			int key = _currentState.nextKey.Value;
			// Requesting the current key restarts the state: it exits and enters again.
			changeState(key, false);
		}

		// ステートの更新
		if (_currentState != null && !_currentState.hasNextKey)
		{
			// This tick is skipped if the newly entered state already set nextKey, so that
			// transition happens at the next update() before the state ever ticks.
			_currentState.owner = _owner;
			_currentState.update();
		}
	}
 
	// ステートを変更する
	public void changeState(int key, bool skipSameKey = true)
	{
		if (skipSameKey && _currentKey == key)
		{
			return;
		}

		State state = null;
		if (!_states.TryGetValue(key, out state))
		{
			// If execution continues past the assertion, state stays null. The old state is still
			// exited, the machine is left with no current state, and the next update() enters
			// initialKey.
			DebugUtil.assert(false, "State is not found: " + key);
		}

		// Exit
		if (_currentState != null)
		{
			_currentState.owner = _owner;
			_currentState.exit();
		}

		// Change
		_currentState = state;
		_currentKey = key;

		// Enter
		if (_currentState != null)
		{
			_currentState.owner = _owner;
			// initialize runs before enter on every entry, including when the same key is
			// re-entered.
			_currentState.initialize();
			_currentState.enter();
		}
	}
 
	//=========================================================================
	// ■ Private
	//=========================================================================
	//-------------------------------------------------------------------------
	// fields
	//-------------------------------------------------------------------------
	// ステートを管理するテーブル
	private Dictionary<int, State> _states = new Dictionary<int, State>();

	// 持ち主
	private Owner _owner = null;

	// 現在のステート
	private State _currentState = null;

	// 初期ステートのキー
	private int _initialKey = 0;

	// 現在のキー
	private int _currentKey = 0;
}

// 使用時は親クラスである Owner と一致させる
public class FSM<Owner, State> : FSM<Owner, State, Owner> where Owner : class where State : AbstractState<Owner>
{
	public FSM(Owner owner) : base(owner)
	{
	}
}

/// <summary>
/// In this simplest form every state is a plain AbstractState&lt;Owner&gt;.
/// </summary>
public class FSM<Owner> : FSM<Owner, AbstractState<Owner>> where Owner : class
{
	public FSM(Owner owner) : base(owner)
	{
	}
}
