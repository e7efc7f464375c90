/*
 * Adds a frame component, assigned in the inspector, to a dialog and exposes it read-only. Awake
 * asserts that the frame is set after the base class has prepared the CanvasGroup.
 */
using UnityEngine;

/// <summary>
/// 枠 (タイトル等) を持つダイアログの基底.
/// </summary>
public abstract class AbstractDialog<TFrame> : AbstractDialog where TFrame : Component {
	//=========================================================================
	// 変数
	//=========================================================================
	/// <summary>
	/// 枠.
	/// </summary>
	[SerializeField]
	private TFrame _frame = null;

	//=========================================================================
	// プロパティ
	//=========================================================================
	public TFrame frame {
		get { return this._frame; }
	}

	//=========================================================================
	// Unity
	//=========================================================================
	protected override void Awake() {
		base.Awake();
		// Checked after base.Awake, so the base class setup still runs when the frame is missing.
		DebugUtil.assert(this._frame != null, "_frame is null.");
	}
}
