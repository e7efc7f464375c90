/*
 * An OK press is ignored until the dialog accepts input. Otherwise the decide sound plays and
 * every handler on actionOnOk runs. The dialog closes only when no handler returns false, and it
 * also closes when no handler is registered.
 */
using System;

/// <summary>
/// OK ボタンを持つ共通ダイアログの基底.
/// </summary>
public abstract class AbstractCommonSimpleDialog : AbstractDialog<CommonDialogFrame> {
	//=========================================================================
	// 変数
	//=========================================================================
	private Func<bool> _actionOnOk = null;

	//=========================================================================
	// イベント
	//=========================================================================
	/// <summary>
	/// OK 押下時. どれかが false を返すとダイアログは開いたまま.
	/// </summary>
	public event Func<bool> actionOnOk {
		add { this._actionOnOk += value; }
		remove { this._actionOnOk -= value; }
	}

	//=========================================================================
	// public
	//=========================================================================
	/// <summary>
	/// OK ボタン.
	/// </summary>
	public virtual void onClickOk() {
		if(!this.acceptsInput()) {
			return;
		}

		SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Decide);

		// All handlers run even after one returns false, because invokeAll does not stop early.
		if(invokeAll(this._actionOnOk)) {
			this.close();
		}
	}
}
