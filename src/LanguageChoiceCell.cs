/*
 * A list cell for one language choice. It holds the language and whether the system font is
 * forced. In Start it shows only the face object whose name equals the language code. The face is
 * picked from the forced-font set or the normal set, and every face in the other set is hidden.
 */
using UnityEngine;

/// <summary>
/// 言語選択セル.
/// </summary>
public class LanguageChoiceCell : AbstractCell {
	//=========================================================================
	// 変数
	//=========================================================================
	/// <summary>
	/// 言語の顔.
	/// </summary>
	[SerializeField]
	private RectTransform[] _faces = new RectTransform[] {};

	/// <summary>
	/// システムフォント強制時の言語の顔.
	/// </summary>
	[SerializeField]
	private RectTransform[] _facesForcedFaces = new RectTransform[] {};

	/// <summary>
	/// 言語.
	/// </summary>
	SystemLanguage _language = I18N.defaultLanguage;
	
	/// <summary>
	/// フォースシステム・フォント かどうか.
	/// </summary>
	private bool _forceSystemFont = false;

	//=========================================================================
	// プロパティ
	//=========================================================================
	/// <summary>
	/// 言語.
	/// </summary>
	public SystemLanguage language {
		get {
			return this._language;
		}
	}
	
	/// <summary>
	/// フォースシステム・フォント かどうか.
	/// </summary>
	public bool forceSystemFont {
		get {
			return this._forceSystemFont;
		}
	}
	
	//=========================================================================
	// public
	//=========================================================================
	/// <summary>
	/// セットアップ.
	/// </summary>
	public void setup(SystemLanguage language, bool forceSystemFont = false) {
		// Stored only. The faces are applied in Start, so setup must run before the cell's Start
		// for the choice to show.
		this._language = language;
		this._forceSystemFont = forceSystemFont;
	}

	//=========================================================================
	// private
	//=========================================================================
	/// <summary>
	/// 開始時の呼び出し.
	/// </summary>
	protected override void Start() {
		base.Start();

		var code = I18N.toLanguageCode(this._language);

		// One set shows the face for the code and the other receives null, which hides every face
		// in it.
		if(this._forceSystemFont) {
			apply(this._faces, null);
			apply(this._facesForcedFaces, code);
		} else {
			apply(this._faces, code);
			apply(this._facesForcedFaces, null);
		}
	}
	
	/// <summary>
	/// 適用.
	/// </summary>
	private static void apply(RectTransform[] targets, string name) {
		foreach (var target in targets) {
			if(target == null) {
				continue;
			}
		
			// A face is active only when its GameObject name equals the code exactly. With null,
			// no name matches.
			target.gameObject.SetActive(target.name == name);
		}
	}
}
