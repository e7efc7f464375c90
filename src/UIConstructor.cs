using UnityEngine;

/// <summary>
/// Builds and tears down one UI part held in the inspector: construct shows it, destruct hides it.
/// </summary>
[System.Serializable]
public class UIConstructor<T> : IUIConstructor where T : Component
{
	//================================================================
	// ユーザ非公開フィールド.
	//================================================================
	// 構築する部品.
	[SerializeField] private T _child;


	//================================================================
	// ユーザ公開フィールド.
	//================================================================
	// 構築する部品.
	public T child { get { return _child; } }


	//================================================================
	// ユーザ公開メソッド.
	//================================================================
	// 構築する.
	public void construct()
	{
		_child.gameObject.SetActive(true);
	}

	// 破棄する.
	public void destruct()
	{
		// The part may already be gone with its owner.
		if (_child != null)
		{
			_child.gameObject.SetActive(false);
		}
	}
}
