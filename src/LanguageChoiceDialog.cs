/*
 * Lets the player choose the application language. Start fills the scroll view with one cell per
 * language in I18N.languages, plus a second Japanese cell that forces the system font. Picking a
 * cell stores both settings in I18N and closes the dialog.
 */
using UnityEngine;

/// <summary>
/// 言語選択ダイアログ.
/// </summary>
public class LanguageChoiceDialog : AbstractDialog {
	//=========================================================================
	// 変数
	//=========================================================================
	/// <summary>
	/// スクロールビュー.
	/// </summary>
	[SerializeField]
	private LanguageChoiceScrollView _scrollview = null;
	
	//=========================================================================
	// Unity
	//=========================================================================
	/// <summary>
	/// 初期化.
	/// </summary>
	protected override void Awake() {
		base.Awake();
		DebugUtil.assert(this._scrollview != null, "_scrollview is null.");
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	protected override void Start() {
		base.Start();
		
		// The decide handler is attached before the cells are added.
		this._scrollview.actionOnDecide += this.onClickLanguage;
		
		foreach (var language in I18N.languages) {
			var cell = this._scrollview.addCell();
			cell.setup(language);
			
			// 日本語はシステムフォントを強制した選択肢も追加する
			if(language == SystemLanguage.Japanese) {
				var cell2 = this._scrollview.addCell();
				cell2.setup(language, true);
			}
		}
	}

	//=========================================================================
	// private
	//=========================================================================
	/// <summary>
	/// 言語押下.
	/// </summary>
	private void onClickLanguage(LanguageChoiceCell cell) {
		// Taps that arrive after closing has started are ignored, so the settings are not written
		// twice.
		if(this.closing) {
			return;
		}
		
		SoundManager.instance.playSE(ResourcePath.SE.Common_Decide);
		
		// Both the language and the font mode come from the chosen cell. The two Japanese cells
		// differ only in the second value.
		I18N.applicationLanguage = cell.language;
		I18N.forceSystemFont = cell.forceSystemFont;

		this.close(true);
	}
}
