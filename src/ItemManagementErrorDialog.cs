/*
 * Shows a failure with a title, a message and a separate error detail. Everything is set through
 * setup, including the frame title.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// アイテム管理エラーダイアログ.
/// </summary>
public class ItemManagementErrorDialog : AbstractCommonSimpleDialog {
	//=========================================================================
	// 変数
	//=========================================================================
	/// <summary>
	/// メッセージ文字.
	/// </summary>
	[SerializeField]
	private Text _messageText = null;
	
	/// <summary>
	/// エラー文字.
	/// </summary>
	[SerializeField]
	private Text _errorText = null;
	
	//=========================================================================
	// public
	//=========================================================================
	/// <summary>
	/// セットアップ.
	/// </summary>
	public void setup(string title, string message, string errorMessage) {
		// All three strings come from the caller. ItemManagementDialog passes localized title and
		// message plus the text produced by ItemManagementErrorTypeUtil.
		this.frame.title.text = title;
		this._messageText.text = message;
		this._errorText.text = errorMessage;
	}
	
	//=========================================================================
	// Unity
	//=========================================================================
	/// <summary>
	/// 初期化.
	/// </summary>
	protected override void Awake() {
		base.Awake();
		// Both text references are checked here because setup writes to them directly.
		DebugUtil.assert(this._messageText != null, "_messageText is null.");
		DebugUtil.assert(this._errorText != null, "_errorText is null.");
	}
}
