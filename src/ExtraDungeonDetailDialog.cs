/*
 * Shows the details of one extra dungeon and lets the player buy it from here. setup fills the
 * text fields from the master data and then looks up the matching DungeonData, which later code
 * depends on. The purchase button and the OK button both send the stored dungeon to the current
 * scene's purchaseDungeon with onSuccess and onFailure as callbacks. On success the world map
 * progress is refreshed, the dialog closes, and once it is closed an unlock notice opens, followed
 * by quest selection for the dungeon. The caller's callback then runs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 拡張ダンジョンの詳細ダイアログ.
/// </summary>
public class ExtraDungeonDetailDialog : AbstractCommonSimpleDialog {
	//=========================================================================
	// 定数
	//=========================================================================
	// none
	
	//=========================================================================
	// 変数
	//=========================================================================
	/// <summary>
	/// タイトル文字.
	/// </summary>
	[SerializeField]
	private Text _titleText = null;
	
	/// <summary>
	/// 説明文字.
	/// </summary>
	[SerializeField]
	private Text _descriptionText = null;
	
	/// <summary>
	/// 難易度文字.
	/// </summary>
	[SerializeField]
	private Text _difficultyText = null;
	
	/// <summary>
	/// 推奨レベル文字.
	/// </summary>
	[SerializeField]
	private Text _preferedLevelText = null;
	
	/// <summary>
	/// 敵レベル文字.
	/// </summary>
	[SerializeField]
	private Text _enemyLevelText = null;
	
	/// <summary>
	/// クエスト数文字.
	/// </summary>
	[SerializeField]
	private Text _questCountText = null;
	
	/// <summary>
	/// ストーリー数文字.
	/// </summary>
	[SerializeField]
	private Text _storyCountText = null;

	/// <summary>
	/// 拡張ダンジョンマスターデータ.
	/// </summary>
	ExtraDungeonMasterData _data;
	
	/// <summary>
	/// ダンジョンデータ.
	/// </summary>
	DungeonData _dungeon;
	
	/// <summary>
	/// 購入成功時のコールバック.
	/// </summary>
	Action _callbackOnPurchased;
	
	//=========================================================================
	// プロパティ
	//=========================================================================
	/// <summary>
	/// 拡張ダンジョンマスターデータ.
	/// </summary>
	public ExtraDungeonMasterData data {
		get {
			return this._data;
		}
	}
	
	/// <summary>
	/// ダンジョンデータ.
	/// </summary>
	public DungeonData dungeon {
		get {
			return this._dungeon;
		}
	}
	
	//=========================================================================
	// イベント
	//=========================================================================
	/// <summary>
	/// 購入押下.
	/// </summary>
	public void onClickPurchase() {
		// Ignores the tap while the current scene reports it is not interactable. No sound plays
		// and no dialog opens.
		if(!GameSceneManager.instance.currentScene.checkInteractable()) {
			return;
		}

		this.openDialog(() => {
			SoundManager.instance.playSE(ResourcePath.SE.Common_Decide);
			var scene = GameSceneManager.instance.currentScene;
			// purchaseDungeon gets the stored _dungeon, so setup must have run first. Whatever it
			// returns, a dialog or an empty value, is handed back to openDialog.
			var dialogOrEmpty = scene.purchaseDungeon(
				this._dungeon,
				this.onSuccess,
				this.onFailure);
				
			return dialogOrEmpty;
		});

	}
	
	//=========================================================================
	// public
	//=========================================================================
	/// <summary>
	/// セットアップ.
	/// </summary>
	public void setup(ExtraDungeonMasterData data, Action callbackOnPurchased) {
		// Label strings come from the information locale table. getTextOrEmpty leaves a label
		// blank when its key is missing, so no exception is thrown.
		var locale = DataManager.instance.locale.information;
	
		this._data = data;
		this._titleText.text = data.title;
		this._descriptionText.text = data.description;
		this._difficultyText.text = data.difficulty;
		this._preferedLevelText.text = locale.getTextOrEmpty("extra_dungeon_detail_battle_player_level");
		// The level is appended straight after the label with no separator, so the label text has
		// to carry its own spacing.
		this._preferedLevelText.text += data.preferedLevel;
		this._enemyLevelText.text = locale.getTextOrEmpty("extra_dungeon_detail_battle_enemy_level");
		// The enemy range is the label followed by min～max. For example, minLevel 10 and maxLevel
		// 15 append "10～15".
		this._enemyLevelText.text +=  string.Format("{0}～{1}", data.minLevel, data.maxLevel);
		
		// The dungeon is looked up by the master type. A missing entry only raises a debug
		// assertion, and later lines read _dungeon.quests directly.
		if(!DataManager.instance.extraDungeons.TryGetValue(data.type, out this._dungeon)) {
			DebugUtil.assert(false, "Extra Dungeon is not found: " + data.type);
		}

		this._questCountText.text = this._dungeon.quests.Count.ToString();

		// ストーリーの数を数える
		uint storyCount = 0;
		// A quest counts as a story when checkEvents() is true. With 5 quests of which 2 pass, the
		// quest count shows 5 and the story line shows the label, a space, then 2.
		foreach (var quest in this._dungeon.quests) {
			if(quest.checkEvents()) {
				storyCount ++;
			}
		}

		this._storyCountText.text = locale.getTextOrEmpty("extra_dungeon_detail_quest_story_count");
		this._storyCountText.text += " " + storyCount;

		// The callback is stored last and is only invoked from onSuccess after a purchase.
		this._callbackOnPurchased = callbackOnPurchased;
	}
	
	/// <summary>
	/// 初期化.
	/// </summary>
	protected override void Awake() {
		base.Awake();
		DebugUtil.assert(this._titleText != null, "_titleText is null.");
		DebugUtil.assert(this._descriptionText != null, "_descriptionText is null.");
		DebugUtil.assert(this._difficultyText != null, "_difficultyText is null.");
		DebugUtil.assert(this._preferedLevelText != null, "_preferedLevelText is null.");
		DebugUtil.assert(this._enemyLevelText != null, "_enemyLevelText is null.");
		DebugUtil.assert(this._questCountText != null, "_questCountText is null.");
		DebugUtil.assert(this._storyCountText != null, "_storyCountText is null.");

		// OK runs the same purchase flow as the purchase button. The handler returns false, and on
		// success the dialog is closed by onSuccess through close(false) instead.
		this.actionOnOk += () => {
			this.onClickPurchase();
			return false;
		};
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	protected override void Start () {
		base.Start();
		// The frame title is set in Start from the locale, not in setup. Because of this it does
		// not depend on the master data.
		this.frame.title.text = this.locale.information.getTextOrEmpty("extra_dungeon_detail_title");
	}
	
	//=========================================================================
	// private
	//=========================================================================
	/// <summary>
	/// 購入成功.
	/// </summary>
	private void onSuccess() {
		// プログレス反映
		var worldMapScene = GameSceneManager.instance.currentScene as WorldMapScene;
		if(worldMapScene != null) {
			// Progress is applied only when the current scene is a WorldMapScene. In any other
			// scene this step is skipped.
			worldMapScene.applyProgress();
		}

		// クエスト選択ダイアログを開く
		this.actionOnClosed += () => {
			var locale = this.locale.information;
			var title = locale.getTextOrEmpty("unlock_extra_dungeon_title");
			var message = locale.getTextOrEmpty("unlock_extra_dungeon_message");

			var dialog = this.uiRoot.showInformation(title, message);
			// Quest selection for the purchased dungeon opens only after the unlock notice is
			// closed, which chains the three dialogs in order.
			dialog.actionOnClosed += () => {
				var questDialog = uiRoot.createDialog<QuestSelectionDialog>(ResourcePath.Dialog.QuestSelectionDialog);
				questDialog.setup(this._dungeon);
			};
		};
		
		// ダイアログを閉じる
		this.close(false);
		// The caller's callback runs after close has been requested. ExtraDungeonDialog passes one
		// here that closes itself too.
		if(this._callbackOnPurchased != null) {
			this._callbackOnPurchased();
		}
	}

	/// <summary>
	/// 購入失敗.
	/// </summary>
	private void onFailure() {
	}
}
