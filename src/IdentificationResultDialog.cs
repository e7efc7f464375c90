/*
 * Lists the items produced by an identification. setup replaces the scroll view contents with the
 * given items and sorts them, and Start sets the localized title.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 鑑定結果ダイアログ.
/// </summary>
public class IdentificationResultDialog : AbstractCommonSimpleDialog {
	//=========================================================================
	// 変数
	//=========================================================================
	/// <summary>
	/// アイテムスクロールビュー.
	/// </summary>
	[SerializeField]
	private ItemSimpleScrollView _scrollView = null;

	//=========================================================================
	// public
	//=========================================================================
	/// <summary>
	/// セットアップ.
	/// </summary>
	public void setup(IEnumerable<ItemData> items) {
		// Clearing before adding keeps a second setup call from mixing in the old items.
		this._scrollView.clear();
		this._scrollView.addDataRange(items);
		this._scrollView.sort();
	}
	
	//=========================================================================
	// Unity
	//=========================================================================
	/// <summary>
	/// 初期化.
	/// </summary>
	protected override void Awake() {
		base.Awake();
		// Only the scroll view is checked, since it is the only serialized reference this dialog
		// uses.
		DebugUtil.assert(this._scrollView != null, "_scrollView is null.");
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	protected override void Start () {
		base.Start();
		this.frame.title.text = this.locale.information.getTextOrEmpty("identification_result_title");
	}
}
