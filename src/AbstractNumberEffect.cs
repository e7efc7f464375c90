/*
 * setup writes the number as decimal text and starts the AbstractUIEffect lifetime countdown. When
 * that countdown ends, the object destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 数値を表示するエフェクト (回復量など).
/// </summary>
public class AbstractNumberEffect : AbstractUIEffect {
	//=========================================================================
	// 変数
	//=========================================================================
	[SerializeField]
	private Text _numberText = null;

	//=========================================================================
	// public
	//=========================================================================
	public void setup(uint value) {
		// The value is unsigned, so the text never has a minus sign; for example, 120 shows as
		// "120".
		this._numberText.text = value.ToString();
		this.play();
	}

	//=========================================================================
	// Unity
	//=========================================================================
	protected virtual void Awake() {
		DebugUtil.assert(this._numberText != null, "_numberText is null.");
	}
}
