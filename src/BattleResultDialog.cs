/*
 * setup has to run before the dialog opens. It fills the labels and the item list, adds the
 * experience to the play data, and keeps a LevelUpDialog parameter only when processExp reports a
 * level change. onOpened later uses that stored parameter to stack the level-up dialog and play
 * its sound. Exp is changed here, but money is only shown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 戦闘結果ダイアログ. 得た経験値, お金, 道具を表示する.
/// 経験値はここでプレイデータに入り, レベルが上がったら開いた時にレベルアップダイアログを重ねる.
/// いいえ (クエストから帰る) はボス戦とチュートリアルでは出さない.
/// </summary>
public class BattleResultDialog : AbstractCommonYesNoDialog {
	//=========================================================================
	// Param
	//=========================================================================
	/// <summary>
	/// パラメータ.
	/// </summary>
	public class Param {
		/// <summary>
		/// チュートリアルか.
		/// </summary>
		public bool isTutorial;

		/// <summary>
		/// 最後の敵か.
		/// </summary>
		public bool isBoss;

		/// <summary>
		/// 経験値.
		/// </summary>
		public uint exp;

		/// <summary>
		/// お金 (表示のみ. 加算は呼び出し側).
		/// </summary>
		public uint money;

		/// <summary>
		/// ドロップした道具.
		/// </summary>
		public List<ItemData> items = new List<ItemData>();
	}

	//=========================================================================
	// 変数
	//=========================================================================
	[SerializeField]
	private Text _expText = null;

	[SerializeField]
	private Text _moneyText = null;

	[SerializeField]
	private ItemSimpleScrollView _itemScrollView = null;

	/// <summary>
	/// いいえボタン.
	/// </summary>
	[SerializeField]
	private GameObject _noButton = null;

	/// <summary>
	/// A default instance, so fields read before setup do not hit null.
	/// </summary>
	private Param _param = new Param();

	/// <summary>
	/// レベルが上がった時のレベルアップダイアログのパラメータ. 上がらなければ null.
	/// </summary>
	private LevelUpDialog.Param _levelUpParam = null;

	//=========================================================================
	// public
	//=========================================================================
	/// <summary>
	/// セットアップ. 経験値をプレイデータに入れる.
	/// </summary>
	public void setup(Param param) {
		this._param = param;

		this._expText.text = this._param.exp.toCommaSeparatedString();
		this._moneyText.text = this._param.money.toCommaSeparatedString();
		this._itemScrollView.addDataRange(this._param.items);
		// The No button shows only when both flags are false, for example in an ordinary fight
		// outside the tutorial that is not the last enemy.
		this._noButton.SetActive(!this._param.isTutorial && !this._param.isBoss);

		// 経験値
		var playData = DataManager.instance.playData;
		// The level is read before exp is added, so the level-up dialog can show both the old and
		// the new level.
		uint lastLevel = playData.level;
		// Every setup call adds the exp again, so it must run exactly once for each battle result.
		playData.exp += this._param.exp;
		// A new level-up parameter is made only when processExp returns true. Otherwise it stays
		// null and onOpened opens nothing.
		if(playData.processExp()) {
			this._levelUpParam = new LevelUpDialog.Param();
			this._levelUpParam.lastLevel = lastLevel;
			this._levelUpParam.currentLevel = playData.level;
		}
	}

	//=========================================================================
	// Unity
	//=========================================================================
	protected override void Awake() {
		base.Awake();
		DebugUtil.assert(this._expText != null, "_expText is null.");
		DebugUtil.assert(this._moneyText != null, "_moneyText is null.");
		DebugUtil.assert(this._itemScrollView != null, "_itemScrollView is null.");
		DebugUtil.assert(this._noButton != null, "_noButton is null.");
	}

	protected override void Start() {
		base.Start();
		this.frame.title.text = this.locale.information.getTextOrEmpty("battle_result_title");
	}

	//=========================================================================
	// protected
	//=========================================================================
	/// <summary>
	/// 開き終わった時. レベルが上がっていたらレベルアップダイアログを開く.
	/// </summary>
	protected override void onOpened() {
		base.onOpened();

		// With no level change there is nothing to stack, and this dialog just stays open.
		if(this._levelUpParam == null) {
			return;
		}

		// openDialog gets a factory. The sound and the dialog creation happen when that factory
		// runs, using the parameter setup stored.
		this.openDialog(() => {
			SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Battle_LevelUp);

			var dialog = this.uiRoot.createDialog<LevelUpDialog>(ResourcePath.Dialog.LevelUpDialog);
			dialog.setup(this._levelUpParam);
			return dialog;
		});
	}
}
