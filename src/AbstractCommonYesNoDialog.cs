/*
 * Yes and no each check that the dialog accepts input, play a sound and run every handler of their
 * own event. The dialog closes only if none of those handlers returned false. The yes sound can be
 * changed through yesSE before the press, while no uses the cancel sound. Awake ends by calling
 * onSetupUI, so subclasses can adjust the built UI there.
 */
using System;

/// <summary>
/// はい/いいえ ボタンを持つ共通ダイアログの基底.
/// </summary>
public abstract class AbstractCommonYesNoDialog : AbstractDialog<CommonDialogFrame> {
	//=========================================================================
	// 変数
	//=========================================================================
	/// <summary>
	/// はいボタンの音.
	/// </summary>
	private ResourcePath.SE _yesSE = ResourcePath.SE.Common_Decide;

	/// <summary>
	/// Null while no handler is registered; invokeAll treats that as success, so a press with no
	/// handler simply closes the dialog.
	/// </summary>
	private Func<bool> _actionOnYes = null;
	private Func<bool> _actionOnNo = null;

	//=========================================================================
	// イベント
	//=========================================================================
	/// <summary>
	/// はい押下時. どれかが false を返すとダイアログは開いたまま.
	/// </summary>
	public event Func<bool> actionOnYes {
		add { this._actionOnYes += value; }
		remove { this._actionOnYes -= value; }
	}

	/// <summary>
	/// いいえ押下時. どれかが false を返すとダイアログは開いたまま.
	/// </summary>
	public event Func<bool> actionOnNo {
		add { this._actionOnNo += value; }
		remove { this._actionOnNo -= value; }
	}

	//=========================================================================
	// プロパティ
	//=========================================================================
	public ResourcePath.SE yesSE {
		get { return this._yesSE; }
		set { this._yesSE = value; }
	}

	//=========================================================================
	// public
	//=========================================================================
	/// <summary>
	/// はいボタン.
	/// </summary>
	public virtual void onClickYes() {
		// Rejects presses while the dialog is opening or closing, and while a child dialog has
		// turned off raycasts.
		if(!this.acceptsInput()) {
			return;
		}

		SingletonGameObject<SoundManager>.instance.playSE(this._yesSE);

		if(invokeAll(this._actionOnYes)) {
			this.close();
		}
	}

	/// <summary>
	/// いいえボタン.
	/// </summary>
	public virtual void onClickNo() {
		if(!this.acceptsInput()) {
			return;
		}

		SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Cancel);

		if(invokeAll(this._actionOnNo)) {
			this.close();
		}
	}

	//=========================================================================
	// Unity
	//=========================================================================
	protected override void Awake() {
		base.Awake();
		// Called after base.Awake, so the CanvasGroup setup and frame check of the base classes
		// are done first.
		this.onSetupUI();
	}

	//=========================================================================
	// protected
	//=========================================================================
	/// <summary>
	/// UI準備後 (Awake の最後, setup より前) の初期化.
	/// </summary>
	protected virtual void onSetupUI() {
	}
}
