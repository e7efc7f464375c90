/*
 * Tells the player the identification limit has been exceeded. It lists the affected items with
 * their total price. setup fills the price and item list, and Start sets the title and builds the
 * message with the maximum item count inserted.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 鑑定数オーバーダイアログ.
/// </summary>
public class IdentificationCountOverDialog : AbstractCommonSimpleDialog {
	//=========================================================================
	// 変数
	//=========================================================================
	/// <summary>
	/// アイテムスクロールビュー.
	/// </summary>
	[SerializeField]
	private ItemSimpleScrollView _scrollView = null;
	
	/// <summary>
	/// メッセージ文字.
	/// </summary>
	[SerializeField]
	private Text _messageText = null;

	/// <summary>
	/// 総価格文字.
	/// </summary>
	[SerializeField]
	private Text _totalPriceText = null;

	//=========================================================================
	// public
	//=========================================================================
	/// <summary>
	/// セットアップ.
	/// </summary>
	public void setup(IEnumerable<ItemData> items, ulong totalPrice) {
		// The total is a ulong and is formatted through the toCommaSeparatedString extension.
		this._totalPriceText.text = totalPrice.toCommaSeparatedString();

		// Clearing first means a repeated setup replaces the list instead of adding to it. The
		// items are then sorted.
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
		DebugUtil.assert(this._scrollView != null, "_scrollView is null.");
		DebugUtil.assert(this._messageText != null, "_messageText is null.");
		DebugUtil.assert(this._totalPriceText != null, "_totalPriceText is null.");
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	protected override void Start () {
		base.Start();
		this.frame.title.text = this.locale.information.getTextOrEmpty("identification_count_over_title");
		
		// The locale message has a named placeholder "count", which formatByName replaces with
		// Definitions.maxItemCount.
		this._messageText.text = this.locale.information.getTextOrEmpty("identification_count_over_message")
			.formatByName(new Dictionary<string, object> { { "count", Definitions.maxItemCount } });
	}
}
