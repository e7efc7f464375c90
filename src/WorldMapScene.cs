/*
 * Scene for the world map, showing dungeon symbols under one root, a town symbol and the lines
 * between reachable places. Awake checks the serialized references and may immediately queue
 * another scene from saved progress. Start attaches click handlers to the dungeon symbols, applies
 * purchase receipts and calls applyProgress. applyProgress sets the background and BGM from the
 * current story progress, then refreshSymbols rebuilds the links and may show a new-product
 * notice. Clicking a symbol opens either the quest selection dialog or, for a locked extra
 * dungeon, its info dialog.
 */
using UnityEngine;

/// <summary>
/// ワールドマップシーン.
/// </summary>
public class WorldMapScene : AbstractGameScene
{
	//=========================================================================
	// ■ Public
	//=========================================================================
	//-------------------------------------------------------------------------
	// property
	//-------------------------------------------------------------------------
	//-------------------------------------------------------------------------
	// method
	//-------------------------------------------------------------------------

	//=========================================================================
	// ■ Private
	//=========================================================================
	//-------------------------------------------------------------------------
	// serializable fields
	//-------------------------------------------------------------------------
	// 背景画像
	[SerializeField]
	private SpriteRenderer _background = null;
	// シンボルの親
	[SerializeField]
	private Transform _sympolsRoot = null;
	// 里
	[SerializeField]
	private WorldMapTownSymbol _townSymbol = null;
	// 線の親
	[SerializeField]
	private Transform _linksRoot = null;
	// 線つなぎのプレハブ
	[SerializeField]
	private WorldMapLink _linkPrefab = null;

	//-------------------------------------------------------------------------
	// others
	//-------------------------------------------------------------------------

	//-------------------------------------------------------------------------
	// Monobehaviour's methods
	//-------------------------------------------------------------------------

	//-------------------------------------------------------------------------
	// methods
	//-------------------------------------------------------------------------
	protected override void Awake()
	{
		base.Awake();

		DebugUtil.assert(_background != null, "_background is null.");
		DebugUtil.assert(_sympolsRoot != null, "_sympolsRoot is null.");
		DebugUtil.assert(_townSymbol != null, "_townSymbol is null.");
		DebugUtil.assert(_linksRoot != null, "_linksRoot is null.");
		DebugUtil.assert(_linkPrefab != null, "_linkPrefab is null.");

		// This runs before Start, so a redirect is queued before any handler is registered. The
		// return value is ignored, and Start still sets up the map.
		processOnStartGame(true);
	}

	protected override void Start()
	{
		base.Start();

		// ダンジョン選択シンボルにクリックのイベントハンドラを登録
		foreach (var symbol in _sympolsRoot.getComponentsInChildrenWithoutSelf<WorldMapDungeonSymbol>(true))
		{
			// Handlers are attached only here. refreshSymbols walks the same children again but
			// does not attach anything, so repeated refreshes do not add duplicate handlers.
			symbol.actionOnClick += onClickDungeonSymbol;
		}

		// ここまでで課金アイテムの購入履歴がない状態である場合、前回起動時の購入履歴を取得する
		SingletonGameObject<DataManager>.instance.applyIAPReceipt();

		// 進行状況に合わせて背景などを反映する
		applyProgress();
	}

	// 進行状況に合わせて背景などを反映する
	public void applyProgress()
	{
		var play_data = SingletonGameObject<DataManager>.instance.playData;

		// ストーリー進行状況に合わせて背景を変更
		BGMType bgm_world_map = BGMType.Invalid;
		{
			var story_progress = play_data.getCurrentStoryProgress();
			// With no story progress the background keeps its current sprite and the BGM stays
			// Invalid, which stops the music below.
			if (story_progress != null)
			{
				// BGM
				bgm_world_map = story_progress.bgmWorldMap;

				// 画像
				var sprite = getBackgroundSprite(story_progress.backgroundWorldMap);
				if (sprite != null)
				{
					_background.sprite = sprite;
				}
			}
		}

		// BGM
		if (bgm_world_map != BGMType.Invalid)
		{
			SingletonGameObject<SoundManager>.instance.playBGM(bgm_world_map, 1.0f);
		}
		else
		{
			SingletonGameObject<SoundManager>.instance.stopBGM(0.0f);
		}

		// シンボル
		this.refreshSymbols();

		// 未使用のアセットを棄却する
		Resources.UnloadUnusedAssets();
	}

	// シンボルを更新する
	private void refreshSymbols()
	{
		var available_symbols = new System.Collections.Generic.Dictionary<string, WorldMapDungeonSymbol>();
		foreach (var symbol in _sympolsRoot.getComponentsInChildrenWithoutSelf<WorldMapDungeonSymbol>(true))
		{
			symbol.refresh();

			// A symbol counts as available only if it has data and is active after its own
			// refresh(). Links that touch any other symbol are left out below.
			if (symbol.data != null && symbol.isActiveAndEnabled)
			{
				string key = symbol.data.master.key;
				// Symbols are keyed by master key, so if two symbols share a key the later one
				// wins.
				available_symbols[key] = symbol;
			}
		}

		_townSymbol.refresh();

		// リンクを一旦削除してから作り直す
		_linksRoot.destroyChildren();

		var links = SingletonGameObject<DataManager>.instance.dungeonLinks;
		foreach (var link in links)
		{
			// 利用不可ならリンクを作らない
			if (!available_symbols.ContainsKey(link.key))
			{
				continue;
			}

			Transform source = null;
			Transform target = null;
			// An empty linkedKey means the dungeon connects to the town, so the line runs from the
			// town symbol to the dungeon. Otherwise both ends must be available, or the link is
			// skipped.
			if (string.IsNullOrEmpty(link.linkedKey))
			{
				source = _townSymbol.transform;
				target = available_symbols[link.key].transform;
			}
			else
			{
				// リンク先が存在するかチェック
				if (!available_symbols.ContainsKey(link.linkedKey))
				{
					continue;
				}
				source = available_symbols[link.key].transform;
				target = available_symbols[link.linkedKey].transform;
			}

			var instance = Instantiate(_linkPrefab);
			// Passing false for worldPositionStays keeps the prefab's local transform relative to
			// the links root.
			instance.transform.SetParent(_linksRoot, false);
			instance.setup(source, target);
		}

		// 新製品情報
		this.checkNewProducts();
	}

	// 背景画像を取得
	private Sprite getBackgroundSprite(string key)
	{
		var path = ResourcePath.getBackgroundSpritePath(key);
		return SingletonGameObject<ResourceManager>.instance.load<Sprite>(path, false);
	}

	// 毎フレーム更新
	protected override void Update()
	{
		base.Update();
	}

	// 新製品情報が存在するかチェック
	private void checkNewProducts()
	{
		var play_data = SingletonGameObject<DataManager>.instance.playData;
		// This runs on every refreshSymbols call, so each applyProgress can show the notice again
		// while the play data still reports new products.
		if (play_data.checkNewProducts())
		{
			var information = SingletonGameObject<DataManager>.instance.locale.information;
			var title = information.getTextOrEmpty("new_product_title");
			var message = information.getTextOrEmpty("new_product_message");
			uiRoot.showInformation(title, message);
		}
	}

	// ダンジョン選択のシンボルをクリック
	private void onClickDungeonSymbol(WorldMapDungeonSymbol symbol)
	{
		// Clicks are ignored until initialization finishes and while any dialog is open. A symbol
		// without data only plays the unavailable sound.
		if (!checkInteractable())
		{
			return;
		}

		// 表示中のダイアログがあるなら処理しない
		if (uiRoot.hasDialogs)
		{
			return;
		}

		// データがない
		if (symbol.data == null)
		{
			SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Unavailable, 1f);
			return;
		}

		SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Decide, 1f);

		// 利用不可のまま開かれたぞ (エクストラクエスト用)
		if (symbol.isExtra && !symbol.avaiable)
		{
			ExtraDungeonMasterData info = null;
			// A locked extra dungeon with no entry in extraDungeonInfos produces nothing beyond
			// the decide sound already played.
			if (SingletonGameObject<DataManager>.instance.extraDungeonInfos.TryGetValue(symbol.data.type, out info))
			{
				var dialog = uiRoot.createDialog<ExtraDungeonDialog>(ResourcePath.Dialog.ExtraDungeonDialog);
				dialog.setup(info);
			}
		}
		else
		{
			// クエスト選択ダイアログ
			var dialog = uiRoot.createDialog<QuestSelectionDialog>(ResourcePath.Dialog.QuestSelectionDialog);
			dialog.setup(symbol.data);
		}
	}
}
