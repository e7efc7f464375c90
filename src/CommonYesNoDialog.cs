/*
 * Fills a yes/no dialog with a title and a message from the caller. setup writes both strings
 * straight into the frame title and the message label, with no localization or checks. Awake
 * asserts that the message label is assigned in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// タイトルとメッセージを表示する はい/いいえ ダイアログ (UIRoot.showYesNoDialog).
/// </summary>
public class CommonYesNoDialog : AbstractCommonYesNoDialog {
	//=========================================================================
	// 変数
	//=========================================================================
	/// <summary>
	/// メッセージ文字.
	/// </summary>
	[SerializeField]
	private Text _messageText = null;

	//=========================================================================
	// public
	//=========================================================================
	/// <summary>
	/// セットアップ.
	/// </summary>
	public void setup(string title, string message) {
		// Overwrites whatever title the frame had, so the title passed in always wins.
		this.frame.title.text = title;
		this._messageText.text = message;
	}

	//=========================================================================
	// Unity
	//=========================================================================
	protected override void Awake() {
		base.Awake();
		DebugUtil.assert(this._messageText != null, "_messageText is null.");
	}
}
