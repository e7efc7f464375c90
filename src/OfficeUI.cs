/*
 * Office facility screen hosting three front views (items, status and help), each opened through
 * onClickOpenFrontUI. The menu root is shown from onOpening until onClosed. Awake hides the menu
 * and cleans and hides all three views, so none of them starts visible.
 */
using UnityEngine;

/// <summary>
/// 事務所
/// </summary>
public class OfficeUI : AbstractFacilityUI {
	[SerializeField]
	Transform _menuRoot = null;

	[SerializeField]
	MyItemView _myItemView = null;

	[SerializeField]
	StatusView _statusView = null;
	
	[SerializeField]
	HelpView _helpView = null;

	public void onClickMyItem() {
		onClickOpenFrontUI(_myItemView);
	}

	public void onClickStatus() {
		onClickOpenFrontUI(_statusView);
	}

	public void onClickHelp() {
		onClickOpenFrontUI(_helpView);
	}

	public override void onOpening() {
		base.onOpening();
		_menuRoot.gameObject.SetActive(true);
		// Sets the top bar title from the "company" locale name and pairs it with the Heroine
		// character.
		uiController.topController.setup(locale.name.getTextOrEmpty("company"), EventCharacterType.Heroine);
	}

	public override void onOpened() {
		base.onOpened();

		// Advances the tutorial for the first office visit only once opening has finished.
		scene.nextTutorial(TutorialTownEventTiming.FirstOffice);
	}

	public override void onClosed() {
		base.onClosed();
		_menuRoot.gameObject.SetActive(false);
	}

	protected override void Awake() {
		base.Awake();

		DebugUtil.assert(_menuRoot != null, "_menus is null.");
		DebugUtil.assert(_myItemView != null, "_myItemView is null.");
		DebugUtil.assert(_statusView != null, "_statusView is null.");
		DebugUtil.assert(_helpView != null, "_helpView is null.");

		// 最初は非表示
		_menuRoot.gameObject.SetActive(false);

		// 全て非表示にしておく
		resetFront();
	}

	/// <summary>
	/// Each view is cleaned before it is deactivated, so it starts from its reset state the next
	/// time it opens.
	/// </summary>
	void resetFront() {
		// 背面を初期化
		_myItemView.clean();
		_statusView.clean();
		_helpView.clean();

		// 最初は全て非表示にしておく
		_myItemView.gameObject.SetActive(false);
		_statusView.gameObject.SetActive(false);
		_helpView.gameObject.SetActive(false);
	}
}
