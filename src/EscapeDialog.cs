/*
 * Fills in the escape confirmation dialog. The title comes from the information locale text
 * escape_title, and the penalty field shows the play data's escapePenalty formatted with comma
 * separators.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 逃げる確認ダイアログ. 逃げると失うお金を表示する.
/// </summary>
public class EscapeDialog : AbstractCommonYesNoDialog {
	//=========================================================================
	// 変数
	//=========================================================================
	/// <summary>
	/// ペナルティ文字.
	/// </summary>
	[SerializeField]
	private Text _penaltyText = null;

	//=========================================================================
	// Unity
	//=========================================================================
	/// <summary>
	/// 初期化.
	/// </summary>
	protected override void Awake() {
		base.Awake();
		// Checks that the penalty text was wired in the inspector.
		DebugUtil.assert(this._penaltyText != null, "_penaltyText is null.");
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	protected override void Start() {
		// The texts are set once, after the base Start, so a penalty that changes later is not
		// shown until the dialog starts again.
		base.Start();
		this.frame.title.text = this.locale.information.getTextOrEmpty("escape_title");
		var playData = DataManager.instance.playData;
		this._penaltyText.text = playData.escapePenalty.toCommaSeparatedString();
	}
}
