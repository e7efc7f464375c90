/*
 * Asks the player to confirm a name with a yes/no dialog. setup writes the name to its label,
 * Start sets the localized title, and the onSetupUI hook clears the label.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 名前確認ダイアログ.
/// </summary>
public class NameConfirmDialog : AbstractCommonYesNoDialog {
	//=========================================================================
	// 変数
	//=========================================================================
	/// <summary>
	/// 名前文字.
	/// </summary>
	[SerializeField]
	private Text _nameText = null;
	
	//=========================================================================
	// public
	//=========================================================================
	/// <summary>
	/// セットアップ.
	/// </summary>
	public void setup(string name) {
		// The name is shown as given, with no formatting or length handling here.
		this._nameText.text = name;
	}
	
	//=========================================================================
	// Unity
	//=========================================================================
	/// <summary>
	/// 初期化.
	/// </summary>
	protected override void Awake() {
		base.Awake();
		DebugUtil.assert(this._nameText != null, "_nameText is null.");
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	protected override void Start () {
		base.Start();
		this.frame.title.text = this.locale.information.getTextOrEmpty("name_confirm_title");
	}

	/// <summary>
	/// UI準備後の初期化呼び出し.
	/// </summary>
	protected override void onSetupUI() {
		base.onSetupUI();
		// The label is emptied in this hook. A name from setup stays visible only if setup runs
		// after onSetupUI.
		this._nameText.text = string.Empty;
	}
}
