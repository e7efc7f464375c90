/*
 * Presents one extra dungeon for purchase, with buttons for details, purchase, help and a legal
 * page. setup stores the master data and resolves the DungeonData that purchase and quest
 * selection use. Start shows a price placeholder and runs a coroutine that waits for in-app
 * purchase data, then fills in the localized price and may show a discount marker. A successful
 * purchase, made here or from the detail dialog, refreshes map progress, closes this dialog, and
 * then opens the unlock notice followed by quest selection.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 拡張ダンジョンダイアログ.
/// </summary>
public class ExtraDungeonDialog : AbstractDialog<CommonDialogFrame> {
	//=========================================================================
	// 定数
	//=========================================================================

	//=========================================================================
	// 変数
	//=========================================================================
	/// <summary>
	/// タイトル文字.
	/// </summary>
	[SerializeField]
	private Text _titleText = null;

	/// <summary>
	/// 価格文字.
	/// </summary>
	[SerializeField]
	private Text _priceText = null;

	/// <summary>
	/// 割引インジケータ.
	/// </summary>
	[SerializeField]
	private Transform _discountIndicator = null;

	/// <summary>
	/// ヘルプキー.
	/// </summary>
	[SerializeField]
	private string _helpKey = string.Empty;

	/// <summary>
	/// 法令キー.
	/// </summary>
	[SerializeField]
	private string _legalKey = string.Empty;

	/// <summary>
	/// データ.
	/// </summary>
	ExtraDungeonMasterData _data;

	/// <summary>
	/// 拡張ダンジョンデータ.
	/// </summary>
	DungeonData _dungeon;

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
	/// 拡張ダンジョン.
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
	/// 詳細押下.
	/// </summary>
	public void onClickDetail() {
		// Opens the detail dialog and passes it a callback that closes this dialog. A purchase
		// made from the detail view therefore closes both dialogs.
		this.openDialog(() => {
			SoundManager.instance.playSE(ResourcePath.SE.Common_Decide);
			var dialog = uiRoot.createDialog<ExtraDungeonDetailDialog>(ResourcePath.Dialog.ExtraDungeonDetailDialog);
			dialog.setup(this._data, () => { this.close(false); } );
			return dialog;
		});
	}

	/// <summary>
	/// 購入押下.
	/// </summary>
	public void onClickPurchase() {
		// Same interactable guard as in the detail dialog. Taps are dropped while the scene is
		// busy.
		if(!GameSceneManager.instance.currentScene.checkInteractable()) {
			return;
		}

		this.openDialog(() => {
			SoundManager.instance.playSE(ResourcePath.SE.Common_Decide);
			var scene = GameSceneManager.instance.currentScene;
			var dialogOrEmpty = scene.purchaseDungeon(
				this._dungeon,
				this.onSuccess,
				this.onFailure);

			return dialogOrEmpty;
		});
	}

	/// <summary>
	/// ヘルプ押下.
	/// </summary>
	public void onClickHelp() {
		this.openDialog(() => {
			SoundManager.instance.playSE(ResourcePath.SE.Common_Decide);
			var helpTable = DataManager.instance.helpTable;
			HelpMasterData help = null;
			// When the help key has no entry, the factory returns null instead of creating a
			// HelpDialog.
			if(helpTable.TryGetValue(this._helpKey, out help)) {
				var dialog = uiRoot.createDialog<HelpDialog>(ResourcePath.Dialog.HelpDialog);
				dialog.setup(help);
				return dialog;
			}

			return null;
		});
	}

	/// <summary>
	/// 法令押下.
	/// </summary>
	public void onClickLegal() {
		// blocksRaycasts acts as a guard. While it is false a legal tap is already pending, so
		// further taps are ignored until the delayed action turns it back on.
		if(!this.canvasGroup.blocksRaycasts) {
			return;
		}

		SoundManager.instance.playSE(ResourcePath.SE.Common_Decide);
		this.canvasGroup.blocksRaycasts = false;
		
		// SEを鳴らす時間のため、少し遅らせて開く
		Action openExternalWeb = delegate {
			// The URL is read from the common locale table when the delay runs. An unknown key
			// yields an empty string passed to OpenURL.
			var url = DataManager.instance.locale.commons.getTextOrEmpty(this._legalKey);
			Application.OpenURL(url);
			this.canvasGroup.blocksRaycasts = true;
		};
		// The action runs after 0.5 seconds, and raycasts are restored at the end of it.
		this.delayedAction(openExternalWeb, 0.5f);
	}
	
	//=========================================================================
	// public
	//=========================================================================
	/// <summary>
	/// セットアップ.
	/// </summary>
	public void setup(ExtraDungeonMasterData data) {
		this._data = data;
		this._titleText.text = data.title;
		
		// A failed lookup only asserts, which leaves _dungeon null for the purchase and quest
		// selection steps.
		if(!DataManager.instance.extraDungeons.TryGetValue(data.type, out this._dungeon)) {
			DebugUtil.assert(false, "Extra Dungeon is not found: " + data.type);
		}
	}
	
	/// <summary>
	/// 初期化.
	/// </summary>
	protected override void Awake() {
		base.Awake();
		DebugUtil.assert(this._titleText != null, "_titleText is null.");
		DebugUtil.assert(this._priceText != null, "_priceText is null.");
		DebugUtil.assert(this._discountIndicator != null, "_discountIndicator is null.");
		// Trimming happens once here, before any button handler reads the keys.
		this._helpKey = this._helpKey.Trim();
		this._legalKey = this._legalKey.Trim();
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	protected override void Start () {
		base.Start();
		this.frame.title.text = this.locale.information.getTextOrEmpty("extra_dungeon_title");
		// The placeholder text and the hidden discount marker are what the player sees until
		// checkPrice finds product data. If it finds none, they stay that way.
		this._priceText.text = this.locale.information.getTextOrEmpty("extra_dungeon_price_placeholder");
		this._discountIndicator.gameObject.SetActive(false);
		this.StartCoroutine(this.checkPrice());
	}

	/// <summary>
	/// 課金の初期化完了を待って価格と割引を反映するコルーチン.
	/// </summary>
	private IEnumerator checkPrice() {
		// Dungeon types without a product key end the coroutine at once, so the placeholder price
		// remains.
		var productKey = DungeonTypeUtil.getProductKey(this._data.type);
		if(productKey == null) {
			yield break;
		}
		// Suspends each frame until DataManager reports that in-app purchasing has finished
		// initializing.
		yield return new WaitUntil(() => DataManager.instance.initializedIAP);
		
		var products = DataManager.instance.iapProducts;
		IAPManager.LocalizedProductInfo info = null;
		
		if(products.TryGetValue(productKey, out info)) {
			this._priceText.text = info._PriceString;
			var description = info._Description;
			// The discount marker appears if the store description contains any of the discount
			// keys. After the first match, later matches only set it active again.
			foreach (var key in Definitions.discountKeys) {
				if(description.Contains(key)) {
					this._discountIndicator.gameObject.SetActive(true);
				}
			}
		}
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
			worldMapScene.applyProgress();
		}

		// クエスト選択ダイアログを開く
		this.actionOnClosed += () => {
			var locale = this.locale.information;
			var title = locale.getTextOrEmpty("unlock_extra_dungeon_title");
			var message = locale.getTextOrEmpty("unlock_extra_dungeon_message");
			var dialog = this.uiRoot.showInformation(title, message);
			dialog.actionOnClosed += () => {
				var questDialog = this.uiRoot.createDialog<QuestSelectionDialog>(ResourcePath.Dialog.QuestSelectionDialog);
				questDialog.setup(this._dungeon);
			};
		};

		// ダイアログを閉じる
		this.close(false);
	}
	
	/// <summary>
	/// 購入失敗.
	/// </summary>
	private void onFailure() {
	}
}
