/*
 * Dialog listing a battle character's status effects: setup instantiates one
 * StatusEffectDetailCell per effect under the scroll view root, in the order the character's
 * collection yields them, and Start sets the localized title.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


// 状態異常詳細表示ダイアログ.
public class StatusEffectDetailDialog : AbstractCommonSimpleDialog
{
	//================================================================
	// ユーザ非公開フィールド.
	//================================================================
	[SerializeField] private Transform _scrollViewRoot; // スクロールビューの親.
	[SerializeField] private StatusEffectDetailCell _cellPrefab;  // 詳細表示用のセルのプレハブ.


	//================================================================
	// ユーザ公開メソッド.
	//================================================================
	// 設定する.
	public void setup(AbstractBattleCharacter battleCharacter)
	{
		// Existing cells are not removed, so each setup call adds a full set of cells.
		foreach (var effect in battleCharacter.statusEffects)
		{
			var cell = GameObject.Instantiate<StatusEffectDetailCell>(_cellPrefab);
			// Passing false keeps the prefab's local position, rotation and scale under the new
			// parent.
			cell.transform.SetParent(_scrollViewRoot, false);
			cell.setup(effect);
		}
	}


	//================================================================
	// AbstractDialog の仮想関数の実装.
	//================================================================
	// 起動直後(Awake直後).
	protected override void Awake()
	{
		base.Awake();

		DebugUtil.assert(_scrollViewRoot != null, "_scrollViewRoot is null.");
		DebugUtil.assert(_cellPrefab != null, "_cellPrefab is null.");
	}

	// 初期化直後(Start直後).
	protected override void Start()
	{
		base.Start();

		// ダイアログのタイトル.
		frame.title.text = locale.information.getTextOrEmpty("status_effect_detail_title");
	}
}
