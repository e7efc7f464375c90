/*
 * Extends the number effect so that one DamageResult controls both the number shown, through the
 * base setup with its damage, and whether the effective mark is visible.
 */
using UnityEngine;

/// <summary>
/// ダメージ量を表示するエフェクト. 弱点やクリティカルの時は印を出す.
/// </summary>
public class DamageNumberEffect : AbstractNumberEffect {
	//=========================================================================
	// 変数
	//=========================================================================
	/// <summary>
	/// 効果的なダメージの印.
	/// </summary>
	[SerializeField]
	private Transform _effectiveIndicator = null;

	//=========================================================================
	// public
	//=========================================================================
	public void setup(DamageResult result) {
		this.setup(result.damage);
		// Set on every call, so a reused effect hides the mark again for a hit that is not
		// effective.
		this._effectiveIndicator.gameObject.SetActive(result.effective);
	}

	//=========================================================================
	// Unity
	//=========================================================================
	protected override void Awake() {
		base.Awake();
		DebugUtil.assert(this._effectiveIndicator != null, "_effectiveIndicator is null.");
	}
}
