/*
 * Shows the defeat dialog. In Start it sets the localized title and displays the play data's
 * defeat penalty with comma grouping.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 敗北ダイアログ.
/// </summary>
public class LoseDialog : AbstractCommonSimpleDialog {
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
		DebugUtil.assert(this._penaltyText != null, "_penaltyText is null.");
	}
	
	/// <summary>
	/// 初期化.
	/// </summary>
	protected override void Start () {
		base.Start();
		this.frame.title.text = this.locale.information.getTextOrEmpty("lose_title");
		// The penalty is read when Start runs, so it reflects the play data at the moment the
		// dialog starts.
		var playData = DataManager.instance.playData;
		this._penaltyText.text = playData.defeatPenalty.toCommaSeparatedString();
	}
}
