/*
 * Shows a help entry with a title, scrollable text and an optional screenshot. setup takes a
 * HelpMasterData and switches the text between wrapping and horizontal overflow, depending on the
 * entry's overflow flag. The screenshot is loaded from the locale variant asset bundle and hidden
 * when no sprite is named or none loads.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ヘルプダイアログ.
/// </summary>
public class HelpDialog : AbstractCommonSimpleDialog {
	//=========================================================================
	// 変数
	//=========================================================================
	/// <summary>
	/// スクロールビュー.
	/// </summary>
	[SerializeField]
	private ScrollRect _scrollview = null;

	/// <summary>
	/// スクリーンショットビュー.
	/// </summary>
	[SerializeField]
	private Image _screenshot = null;

	/// <summary>
	/// 説明文字.
	/// </summary>
	[SerializeField]
	private Text _description = null;
	
	/// <summary>
	/// ヘルプマスターデータ.
	/// </summary>
	private HelpMasterData _data;
	
	//=========================================================================
	// プロパティ
	//=========================================================================
	/// <summary>
	/// ヘルプマスターデータ.
	/// </summary>
	public HelpMasterData data {
		get {
			return this._data;
		}
	}

	//=========================================================================
	// public
	//=========================================================================
	/// <summary>
	/// セットアップ.
	/// </summary>
	public void setup(HelpMasterData data){
		// A null entry is asserted against, and the following reads of _data assume it is present.
		DebugUtil.assert(data != null, "data is null.");
		this._data = data;
		var layout = this._description.GetComponent<LayoutElement>();
		// With overflow on, lines run past the width, horizontal scrolling is enabled, and a
		// preferredWidth of -1 stops the LayoutElement from imposing a width.
		if(this._data.overflow){
			this._description.horizontalOverflow = HorizontalWrapMode.Overflow;
			this._scrollview.horizontal = true;
			layout.preferredWidth = -1;
		}else{
			this._description.horizontalOverflow = HorizontalWrapMode.Wrap;
			this._scrollview.horizontal = false;
		}
		// The frame title is set from the entry itself here, not from a locale key.
		this.frame.title.text = this._data.title;
		this._description.text = this._data.text;

		Sprite screenshot = null;
		if(!string.IsNullOrEmpty(this._data.sprite)) {
			// The asset path is the locale variant bundle name, a colon, then the entry's sprite
			// name.
			var path = ResourcePath.AssetBundle.localeVariant + ":" + this._data.sprite;
			screenshot = ResourceManager.instance.load<Sprite>(path);
		}
		
		// A failed load gives the same result as an empty sprite name: the image is cleared and
		// its object is deactivated.
		if(screenshot != null) {
			this._screenshot.sprite = screenshot;
			this._screenshot.gameObject.SetActive(true);
		} else {
			this._screenshot.sprite = null;
			this._screenshot.gameObject.SetActive(false);
		}
	}
	
	//=========================================================================
	// Unity
	//=========================================================================
	/// <summary>
	/// 初期化.
	/// </summary>
	protected override void Awake() {
		base.Awake();
		DebugUtil.assert(this._scrollview != null, "_scrollview is null.");
		DebugUtil.assert(this._screenshot != null, "_screenshot is null.");
		DebugUtil.assert(this._description != null, "_description is null.");
	}
}
