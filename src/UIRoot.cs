/*
 * Root of a scene's UI: holds the canvas, the UI controller and the parents for cut-ins and UI
 * effects, and creates dialogs under one dialog parent. Each dialog gets its own background
 * instance, made first so that the dialog, parented after it, draws in front. Open dialogs are
 * tracked oldest first, and destroyed ones are pruned whenever hasDialogs is read.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// シーンのUIのルート.
/// ダイアログを背景の前に生成して重ねて管理し, カットインとUIエフェクトの親を持つ.
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class UIRoot : MonoBehaviour {
	//=========================================================================
	// 変数
	//=========================================================================
	[SerializeField]
	private Canvas _canvas = null;

	/// <summary>
	/// シーンのUIのコントローラ.
	/// </summary>
	[SerializeField]
	private AbstractUIController _controller = null;

	/// <summary>
	/// ダイアログの親.
	/// </summary>
	[SerializeField]
	private Transform _dialogRoot = null;

	/// <summary>
	/// カットインの親.
	/// </summary>
	[SerializeField]
	private Transform _cutInRoot = null;

	/// <summary>
	/// UIエフェクトの親.
	/// </summary>
	[SerializeField]
	private Transform _uiEffectRoot = null;

	/// <summary>
	/// 開いているダイアログ. 古い順.
	/// </summary>
	private List<AbstractDialog> _dialogs = new List<AbstractDialog>();

	//=========================================================================
	// プロパティ
	//=========================================================================
	public Canvas canvas {
		get { return this._canvas; }
	}

	/// <summary>
	/// シーンの Awake (UIRoot の Awake より前) からも使われる.
	/// </summary>
	public CanvasGroup canvasGroup {
		// Looked up on each read rather than cached, so it works before this Awake;
		// RequireComponent makes sure the component exists.
		get { return GetComponent<CanvasGroup>(); }
	}

	public AbstractUIController controller {
		get { return this._controller; }
	}

	public Transform cutInRoot {
		get { return this._cutInRoot; }
	}

	public Transform uiEffectRoot {
		get { return this._uiEffectRoot; }
	}

	/// <summary>
	/// 破棄されていないダイアログがあるか. 閉じている途中のものも含む.
	/// </summary>
	public bool hasDialogs {
		get {
			// Unity's overloaded == makes destroyed dialogs compare equal to null, so this drops
			// them; reading the property changes the list.
			this._dialogs.RemoveAll((AbstractDialog dialog) => { return dialog == null; });
			return this._dialogs.Count > 0;
		}
	}

	//=========================================================================
	// public
	//=========================================================================
	/// <summary>
	/// ダイアログのプレハブを読み込んで生成する.
	/// </summary>
	public T createDialog<T>(ResourcePath.Dialog type) where T : AbstractDialog {
		var path = ResourcePath.getPath(type);
		var prefab = SingletonGameObject<ResourceManager>.instance.load<T>(path);
		// The loaded prefab goes to the prefab overload, so both paths share the background and
		// the tracking.
		return this.createDialog<T>(prefab);
	}

	/// <summary>
	/// プレハブからダイアログを生成する. 背景を敷いてから, その前に置く.
	/// </summary>
	public T createDialog<T>(T prefab) where T : AbstractDialog {
		var path = ResourcePath.getPath(ResourcePath.Prefab.DialogBackground);
		var background = SingletonGameObject<ResourceManager>.instance.instantiate<DialogBackground>(path);
		// Passing false keeps the background's local layout under the dialog parent.
		background.transform.SetParent(this._dialogRoot, false);

		var dialog = Instantiate(prefab);
		// Parented after its background, so it is the later sibling and is drawn over it.
		dialog.transform.SetParent(this._dialogRoot, false);
		dialog.background = background;

		// Only the dialog is tracked, not its background.
		this._dialogs.Add(dialog);

		return dialog;
	}

	/// <summary>
	/// お知らせを表示する.
	/// </summary>
	public CommonSimpleDialog showInformation(string title, string message) {
		var dialog = this.createDialog<CommonSimpleDialog>(ResourcePath.Dialog.CommonSimpleDialog);
		// setup runs once the dialog is already parented and tracked.
		dialog.setup(title, message);
		return dialog;
	}

	/// <summary>
	/// はい/いいえ を尋ねる.
	/// </summary>
	public CommonYesNoDialog showYesNoDialog(string title, string message) {
		var dialog = this.createDialog<CommonYesNoDialog>(ResourcePath.Dialog.CommonYesNoDialog);
		dialog.setup(title, message);
		return dialog;
	}

	//=========================================================================
	// Unity
	//=========================================================================
	private void Awake() {
		DebugUtil.assert(this._canvas != null, "_canvas is null.");
		DebugUtil.assert(this._dialogRoot != null, "_dialogRoot is null.");
		DebugUtil.assert(this._cutInRoot != null, "_cutInRoot is null.");
		DebugUtil.assert(this._uiEffectRoot != null, "_uiEffectRoot is null.");
	}
}
