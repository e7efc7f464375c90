/*
 * Shows one element orb as an image by picking the sprite that matches the element assigned
 * through the type property. The sprite changes only when type is set, so the image keeps its
 * prefab sprite until the first assignment, even though the stored element starts as None.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 属性オーブのアイコン.
/// </summary>
public class OrbIcon : MonoBehaviour {
	//=========================================================================
	// 変数
	//=========================================================================
	[SerializeField]
	private Image _image = null;

	/// <summary>
	/// 属性ごとのスプライト.
	/// </summary>
	[SerializeField]
	private Sprite _noneSprite = null;
	[SerializeField]
	private Sprite _fireSprite = null;
	[SerializeField]
	private Sprite _waterSprite = null;
	[SerializeField]
	private Sprite _windSprite = null;
	[SerializeField]
	private Sprite _lightSprite = null;
	[SerializeField]
	private Sprite _darkSprite = null;

	/// <summary>
	/// Only a record of the last assignment; reading it never updates the image.
	/// </summary>
	private ElementType _type = ElementType.None;

	//=========================================================================
	// プロパティ
	//=========================================================================
	/// <summary>
	/// 属性. 設定するとアイコンが変わる.
	/// </summary>
	public ElementType type {
		get { return this._type; }
		set {
			this._type = value;
			// Setting the same element again still reassigns the sprite, and _image must be wired,
			// which Awake checks.
			this._image.sprite = this.getSprite(value);
		}
	}

	//=========================================================================
	// Unity
	//=========================================================================
	private void Awake() {
		DebugUtil.assert(this._image != null, "_image is null.");
	}

	//=========================================================================
	// private
	//=========================================================================
	private Sprite getSprite(ElementType type) {
		switch(type) {
			case ElementType.Fire: return this._fireSprite;
			case ElementType.Water: return this._waterSprite;
			case ElementType.Wind: return this._windSprite;
			case ElementType.Light: return this._lightSprite;
			case ElementType.Dark: return this._darkSprite;
			// Any element without its own case, None included, falls back to the none sprite.
			default: return this._noneSprite;
		}
	}
}
