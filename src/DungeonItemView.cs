/*
 * A screen component that only holds its BattleItemScrollView and exposes it. Other code fills and
 * listens to the list through scrollView, and Awake asserts that it is assigned.
 */
using UnityEngine;

/// <summary>
/// ダンジョンの どうぐ 画面. かばんの道具の一覧を持つ.
/// </summary>
public class DungeonItemView : AbstractUIComponent {
	//=========================================================================
	// 変数
	//=========================================================================
	[SerializeField]
	private BattleItemScrollView _scrollView = null;

	//=========================================================================
	// プロパティ
	//=========================================================================
	public BattleItemScrollView scrollView {
		get { return this._scrollView; }
	}

	//=========================================================================
	// Unity
	//=========================================================================
	protected override void Awake() {
		base.Awake();
		DebugUtil.assert(this._scrollView != null, "_scrollView is null.");
	}
}
