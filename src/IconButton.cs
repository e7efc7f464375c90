/*
 * Turns pointer down, up and exit events into button state: pressed, held after a delay, repeated
 * hold events at an interval, and an optional selected toggle shown by an indicator Image. onDown
 * marks the press, Update accumulates press time and fires onHold once _holdTriggerDelay passes
 * and then every _repeatInterval when repeatable. Up, exit, disable, click, switch and decide all
 * clear the press through cancel. Selection goes through select, which ignores requests while not
 * selectable, and the callbacks start as empty lambdas so they are invoked without null checks.
 */
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.Events;
using UnityEngine.EventSystems;

// アイコン.
public class IconButton :
	AbstractUIComponent,
	IPointerUpHandler, IPointerDownHandler, IPointerExitHandler
{
	//================================================================
	// ユーザ非公開フィールド.
	//================================================================
	// 選択可能か.
	[SerializeField] private bool _selectable;

	// 選択中を示す表示.
	[SerializeField] private Image _selectedIndicator;

	// 長時間押下につながる操作が可能か.
	[SerializeField] private bool _holdable;

	// 長時間押下中で繰り返し処理が可能か.
	[SerializeField] private bool _repeatable;

	// 長押しする猶予時間.
	[SerializeField] private float _holdTriggerDelay = 0.5f;

	// 繰り返しインターバル.
	// 長時間押下中のイベント発行のインターバルを調整したいときのみ使用.
	// 目的は表示をチラつかせたくないからなので、表示が止まらなければ使う必要が一切ない.
	[SerializeField] private float _repeatInterval = 0.2f;

	// 長時間押下しているときのイベント.
	[SerializeField] private UnityEvent _eventOnHold = new UnityEvent();


	//--------------------------------
	// 状態.

	// 選択しているか.
	private bool _selected = false;

	// 押下しているか.
	private bool _pressed = false;

	// 長時間押下中か.
	private bool _held = false;

	// 長時間押下したときの時間.
	private float _pressedTime = 0.0f;


	//================================================================
	// コールバック.
	//================================================================
	//--------------------------------
	// クリックできた時コール.
	System.Action<IconButton> _actionOnClick = (IconButton icon) => {};

	//--------------------------------
	// 有効化される度にコール.
	System.Action<IconButton> _actionOnSelect = (IconButton icon) => {};

	//--------------------------------
	// 無効化される度にコール.
	System.Action<IconButton> _actionOnUnselect = (IconButton icon) => {};

	//--------------------------------
	// 決定された時呼ばれる(選択中に決定された時だけコール).
	System.Action<IconButton> _actionOnDecide = (IconButton icon) => {};

	//--------------------------------
	// 長時間押下時に呼ばれる.
	System.Action<IconButton> _actionOnHold = (IconButton icon) => {};


	//================================================================
	// ユーザ公開メソッド.
	//================================================================
	// コールバック登録.
	// 押されたとき呼ばれる.
	public event System.Action<IconButton> actionOnClick
	{
		add { _actionOnClick += value; }
		remove { _actionOnClick -= value; }
	}

	// 有効化される度にコール.
	public event System.Action<IconButton> actionOnSelect
	{
		add { _actionOnSelect += value; }
		remove { _actionOnSelect -= value; }
	}

	// 無効化される度にコール.
	public event System.Action<IconButton> actionOnUnselect
	{
		add { _actionOnUnselect += value; }
		remove { _actionOnUnselect -= value; }
	}

	// 決定された時呼ばれる(選択中に決定された時だけコール).
	public event System.Action<IconButton> actionOnDecide
	{
		add { _actionOnDecide += value; }
		remove { _actionOnDecide -= value; }
	}

	// 長時間押下時に呼ばれる.
	public event System.Action<IconButton> actionOnHold
	{
		add { _actionOnHold += value; }
		remove { _actionOnHold -= value; }
	}


	//================================
	// パラメータを扱うフィールド.
	//================================
	// 選択可能か.
	public bool selectable
	{
		get { return _selectable; }
		set
		{
			// Turning selection off deselects the icon and fires the unselect callback before the
			// flag blocks selection; turning it on leaves the selection as it is.
			// 選択中に選択不可にしたら無効化.
			if (!value)
			{
				// 呼び出しも行う.
				select(false, true);
			}
			// The flag is cleared only after select(false, true), because select returns early
			// while not selectable and would otherwise leave the icon selected.
			_selectable = value;
		}
	}

	// 選択しているか.
	public bool selected
	{
		get { return _selected; }
		set
		{
			// 呼び出しは行わない.
			select(value, false);
		}
	}

	// 長時間押下につながる操作が可能か.
	public bool holdable
	{
		get { return _holdable; }
		set
		{
			_holdable = value;
			// 押下中に押下判定を無効化したら無効化.
			if (!value)
			{
				// Clearing the press and its timer stops Update from firing further hold events
				// for the current press.
				_pressed = false;
				_pressedTime = 0.0f;
			}
		}
	}

	// 長時間押下中に長時間押下のイベントを連続して発生させるか.
	public bool repeatable
	{
		get { return _repeatable; }
		set
		{
			_repeatable = value;
			// 押下中に繰り返し判定が変わっても何もしない.
		}
	}


	//================================
	// 押されているかどうかを扱うフィールド.
	//================================
	// 押されているかどうかを取得する.
	public bool pressed
	{
		get { return _pressed; }
	}

	// 長時間押されているかどうかを取得する.
	public bool held
	{
		get { return _held; }
	}


	//================================
	// トリガーを扱うメソッド.
	//================================
	// クリック時のトリガー.
	public virtual void onClick()
	{
		// cancel runs before the callback, so listeners already see pressed and held as false.
		cancel();

		_actionOnClick(this);
	}

	// 切り替え時のトリガー.
	public virtual void onSwitch()
	{
		cancel();

		// select fires onSelect or onUnselect and does nothing while the icon is not selectable.
		select(!_selected);
	}

	// 切り替え、またはすでに切り替え済みだった場合は選択シーンに行くためのトリガー.
	public virtual void onSwitchOrDecide()
	{
		// より的確な判定をするために、既に有効なら decide を使う.
		if (!decide())
		{
			// 有効化されていなければ切り替え.
			onSwitch();
		}
	}

	// 有効化時のトリガー.
	public virtual void onSelect()
	{
		_actionOnSelect(this);
	}

	// 無効化時のトリガー.
	public virtual void onUnselect()
	{
		_actionOnUnselect(this);
	}

	// 決定時のトリガー.
	public virtual void onDecide()
	{
		cancel();

		_actionOnDecide(this);
	}

	// 長時間押下時のトリガー.
	public virtual void onHold()
	{
		// _held is set before the callbacks run; Update uses it to switch from the initial delay
		// to the repeat interval.
		_held = true;

		_eventOnHold.Invoke();
		_actionOnHold(this);
	}

	// 押下時のトリガー.
	public virtual void onDown()
	{
		cancel();

		_pressed = true;

		// 押下直後に一度長時間押下状態にして反応するのは仕様変更.
		// （touchmove による選択中アイコンの切り替えが出来ないため）.
		if (_holdable && _repeatable)
		{
			// とりあえずトリガー.
			onHold();
			// After the immediate hold on press, _held is cleared so Update still waits the full
			// _holdTriggerDelay before the next hold; the timer was already zeroed by cancel.
			_held = false;
		}
	}

	// 押下をやめた時のトリガー.
	public virtual void onUp()
	{
		cancel();
	}

	// 押下中のまま処理範囲を外れた時のトリガー.
	public virtual void onExit()
	{
		cancel();
	}


	//================================
	// トリガーの実行を扱うメソッド.
	//================================
	// アイコンの有効無効の切り替え.
	public virtual void select(bool selected, bool callTrigger = true)
	{
		// 選択不可なら選択しない.
		if (!_selectable)
		{
			// This also blocks the selected setter, so nothing changes while not selectable.
			return;
		}

		// 状態を変更しないなら無駄な処理をしない.
		if (selected == _selected)
		{
			// Requesting the current state fires no callback and leaves the indicator alone.
			return;
		}
		
		_selected = selected;

		// アイコンの表示.
		if (_selectedIndicator != null)
		{
			_selectedIndicator.enabled = selected;
		}
		
		// The selected setter passes false here, so setting it directly gives no select or
		// unselect callback.
		if (callTrigger)
		{
			// 有効・無効化を行ったことを告げるトリガー.
			if (_selected)
			{
				onSelect();
			}
			else
			{
				onUnselect();
			}
		}
	}

	// 選択不可、または選択中なら実行.
	public virtual bool decide()
	{
		// 選択不可か選択中なら処理.
		if (!_selectable || _selected)
		{
			// A non-selectable icon decides on every call; a selectable one decides only once
			// selected, so onSwitchOrDecide selects on the first tap and decides on the second.
			onDecide();
			return true;
		}
		return false;
	}


	//================================================================
	// ポインターイベント.
	//================================================================
	// クリックしたとき呼ばれる.
	public void OnPointerDown(PointerEventData eventData)
	{
		onDown();
	}


	// クリックをやめた時呼ばれる.
	public void OnPointerUp(PointerEventData eventData)
	{
		onUp();
	}



	// クリックしたまま処理範囲を外れた時に呼ばれる.
	public void OnPointerExit(PointerEventData eventData)
	{
		onExit();
	}


	//================================================================
	// コールバック.
	//================================================================
	// 起動直後（Awake直後）.
	protected override void Awake()
	{
		base.Awake();

		if (_selectedIndicator != null)
		{
			// The indicator starts hidden to match _selected starting as false.
			_selectedIndicator.enabled = false;
		}
	}

	// 開始.
	protected virtual void Start()
	{
	}

	// 更新.
	protected virtual void Update()
	{
		if (_holdable && _pressed)
		{
			_pressedTime += Time.deltaTime;

			// 長押し判定未達.
			if (!_held)
			{
				if (_pressedTime >= _holdTriggerDelay)
				{
					// Subtracting the delay rather than zeroing keeps the overshoot: with a delay
					// of 0.5 and a frame ending at 0.53, the remaining 0.03 counts toward the
					// first repeat.
					onHold();

					// 溜まった分から減算.
					_pressedTime -= _holdTriggerDelay;
				}
			}
			// 長押し判定クリア済みで繰り返し処理可能.
			else if (_repeatable && _pressedTime >= _repeatInterval)
			{
				// With a 0.5 delay and a 0.2 interval, holds come at about 0.5, 0.7, 0.9 seconds
				// after the press, at most one per frame because each Update checks once.
				onHold();

				// 溜まった分から減算.
				_pressedTime -= _repeatInterval;
			}
		}
		else
		{
			// Any frame without a holdable press restarts the count from zero.
			_pressedTime = 0.0f;
		}
	}

	// 無効化された時の処理.
	void OnDisable()
	{
		// Disabling mid-press clears the press, so counting does not resume when the object is
		// enabled again.
		cancel();
	}


	//================================================================
	// ユーザ非公開関数.
	//================================================================
	// 全ての一時的な操作をキャンセル.
	void cancel()
	{
		// Selection is not touched here; only the press, its timer and the hold flag are reset.
		_pressed = false;
		_pressedTime = 0.0f;
		_held = false;
	}
}
