using System;
using UnityEngine;

/// <summary>
/// UI部品の基底.
/// シーン, UIルート, ロケールへの参照と, 子ダイアログを開く処理を持つ.
/// </summary>
public abstract class AbstractUIComponent : MonoBehaviour {
	//=========================================================================
	// 変数
	//=========================================================================
	/// <summary>
	/// openDialog で開いた子ダイアログ.
	/// </summary>
	private AbstractDialog _childDialog;

	//=========================================================================
	// プロパティ
	//=========================================================================
	/// <summary>
	/// 現在のシーン.
	/// </summary>
	protected AbstractScene scene {
		get { return SingletonGameObject<GameSceneManager>.instance.currentScene; }
	}

	/// <summary>
	/// 現在のシーンのUIルート.
	/// </summary>
	protected UIRoot uiRoot {
		get { return this.scene.uiRoot; }
	}

	/// <summary>
	/// 現在のシーンのUIコントローラ.
	/// </summary>
	protected AbstractUIController uiController {
		get { return this.uiRoot.controller; }
	}

	/// <summary>
	/// ロケール.
	/// </summary>
	protected LocaleData locale {
		get { return SingletonGameObject<DataManager>.instance.locale; }
	}

	public RectTransform rectTransform {
		get { return GetComponent<RectTransform>(); }
	}

	//=========================================================================
	// public
	//=========================================================================
	/// <summary>
	/// 子ダイアログを開く.
	/// 子が開いている間は function を呼ばない. function が null を返したら何も開かない.
	/// </summary>
	protected void openDialog(Func<AbstractDialog> function) {
		if(this._childDialog != null) {
			return;
		}

		var dialog = function();
		if(dialog == null) {
			return;
		}

		this._childDialog = dialog;
		this.onOpenChildDialog();
		dialog.actionOnClosed += () => {
			this._childDialog = null;
			// The child may outlive this one (a child's yes can close its parent).
			if(this != null) {
				this.onCloseChildDialog();
			}
		};
	}

	//=========================================================================
	// Unity
	//=========================================================================
	protected virtual void Awake() {
	}

	//=========================================================================
	// protected
	//=========================================================================
	/// <summary>
	/// 子ダイアログが開いた時.
	/// </summary>
	protected virtual void onOpenChildDialog() {
	}

	/// <summary>
	/// 子ダイアログが閉じた時.
	/// </summary>
	protected virtual void onCloseChildDialog() {
	}
}
