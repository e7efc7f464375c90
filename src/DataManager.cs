/*
 * Loads every master table from CSV text assets into the dictionaries and linked lists exposed by
 * the read-only properties, then loads the player's save slot 0 or builds fresh play data. Awake
 * runs the whole initialize coroutine to completion in one go, unless initializeLazily set the
 * static flag first; in that case Start runs it as a Unity coroutine that yields between parse
 * chunks. The init steps run in a fixed order because later tables look up keys from earlier ones:
 * quests need dungeons, and load needs quests. IAP setup runs on its own and waits until playData
 * exists before syncing store receipts into playData.productKeys.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

public class DataManager : SingletonGameObject<DataManager>
{
	/// <summary>
	/// Static so it can be set before the instance exists. Awake reads it to skip the synchronous
	/// load, and Start clears it so later instances load synchronously again.
	/// </summary>
	private static bool _useLazyInitializing = false;

	#region Parameter
	/// <summary>
	/// The CSV parser checks the clock only after every 20 rows. It yields a frame when more than
	/// 0.025 seconds have passed since the last yield, so one frame parses about 25 ms plus at most
	/// 20 extra rows.
	/// </summary>
	private const uint parseRowsUnit = 20;
	private const float parseTimeUnit = 0.025f;
	#endregion

	#region Variable
	private bool _initialized = false;
	private bool _initializedIAP = false;
	/// <summary>
	/// Holds the running initIAP coroutine so initializeIAP cannot start a second one. It is reset
	/// to null just before _initializedIAP becomes true.
	/// </summary>
	private IEnumerator _iapInitializer = null;

	private PlayData _playData = null;
	private DungeonPlayData _dungeonPlayData = null;

	/// <summary>
	/// Set by initQuests when a quest reports isOpening. It stays null if no such quest was loaded.
	/// </summary>
	private QuestData _openingQuest = null;

	/// <summary>
	/// Filled by initIAP, keyed by each product's in-app name once the store returns its localized
	/// info.
	/// </summary>
	private Dictionary<string,IAPManager.LocalizedProductInfo> _iapProducts = new Dictionary<string, IAPManager.LocalizedProductInfo>();
	private LocaleData _locale = new LocaleData();
	private SystemMasterData _system = new SystemMasterData();
	private PlayerSpecMasterData _playerSpec = new PlayerSpecMasterData();
	private PlayerGradeData _playerGrade = new PlayerGradeData();
	private Dictionary<string,ItemMasterData> _items = new Dictionary<string, ItemMasterData>();
	private LinkedList<ItemPresetMasterData> _presets = new LinkedList<ItemPresetMasterData>();
	private LinkedList<ProductData> _products = new LinkedList<ProductData>();
	private Dictionary<string,ProductGroupMasterData> _productGroups = new Dictionary<string, ProductGroupMasterData>();
	private LinkedList<VideoAdsRewardMasterData> _videoAdsRewards = new LinkedList<VideoAdsRewardMasterData>();
	private Dictionary<string,EnemyActionMasterData> _enemyActions = new Dictionary<string,EnemyActionMasterData>();
	private Dictionary<string,EnemyMasterData> _enemies = new Dictionary<string,EnemyMasterData>();
	private Dictionary<string,EnemyDropMasterData> _enemyDrops = new Dictionary<string, EnemyDropMasterData>();
	private Dictionary<string,DungeonData> _dungeons = new Dictionary<string,DungeonData>();
	private LinkedList<DungeonLinkMasterData> _dungeonLinks = new LinkedList<DungeonLinkMasterData>();
	/// <summary>
	/// Shares its DungeonData objects with _dungeons, indexed by type for the types
	/// DungeonTypeUtil.isExtra accepts. A later row of the same type replaces the earlier one.
	/// </summary>
	private Dictionary<DungeonType,DungeonData> _extraDungeons = new Dictionary<DungeonType,DungeonData>();
	private Dictionary<DungeonType,ExtraDungeonMasterData> _extraDungeonInfos = new Dictionary<DungeonType,ExtraDungeonMasterData>();
	private Dictionary<string,QuestData> _quests = new Dictionary<string,QuestData>();
	private Dictionary<EventCharacterType,EventCharacterMasterData> _eventCharacters = new Dictionary<EventCharacterType, EventCharacterMasterData>();
	/// <summary>
	/// Together with _townEvents, holds the same TownEventData objects: this table is keyed by
	/// group key, with the empty string for the default group. The list keeps file order with the
	/// default group first.
	/// </summary>
	private Dictionary<string,TownEventData> _townEventTable = new Dictionary<string, TownEventData>();
	private LinkedList<TownEventData> _townEvents = new LinkedList<TownEventData>();
	private Dictionary<string,QuestEventData> _events = new Dictionary<string,QuestEventData>();
	private LinkedList<StoryProgressMasterData> _storyProgresses = new LinkedList<StoryProgressMasterData>();
	private Dictionary<TutorialQuestEventTiming,TutorialQuestEventData> _tutorialQuestEvents = new Dictionary<TutorialQuestEventTiming,TutorialQuestEventData>();
	private Dictionary<TutorialTownEventTiming,TutorialTownEventData> _tutorialTownEvents = new Dictionary<TutorialTownEventTiming,TutorialTownEventData>();
	private Dictionary<TutorialQuestEventTiming,TutorialDungeonUILimitMasterData> _tutorialDungeonUILimits = new Dictionary<TutorialQuestEventTiming,TutorialDungeonUILimitMasterData>();
	private Dictionary<TutorialTownEventTiming,TutorialTownUILimitMasterData> _tutorialTownUILimits = new Dictionary<TutorialTownEventTiming,TutorialTownUILimitMasterData>();
	/// <summary>
	/// _helpTable and _helps hold the same objects. On a duplicate key the table keeps the last
	/// row, while the list keeps every row.
	/// </summary>
	private Dictionary<string,HelpMasterData> _helpTable = new Dictionary<string, HelpMasterData>();
	private LinkedList<HelpMasterData> _helps = new LinkedList<HelpMasterData>();
	private LinkedList<StaffData> _staffs = new LinkedList<StaffData>();
	#endregion

	#region Property
	public bool initialized { get { return _initialized; } }
	public bool initializedIAP { get { return _initializedIAP; } }

	public Dictionary<string,IAPManager.LocalizedProductInfo> iapProducts { get { return _iapProducts; } }

	public PlayData playData { get { return _playData; } }
	/// <summary>
	/// Publicly settable, and written out alongside playData by save.
	/// </summary>
	public DungeonPlayData dungeonPlayData {
		get { return _dungeonPlayData; }
		set { _dungeonPlayData = value; }
	}

	public LocaleData locale { get { return _locale; } }
	public SystemMasterData system { get { return _system; } }
	public PlayerSpecMasterData playerSpec { get { return _playerSpec; } }
	public PlayerGradeData playerGrade { get { return _playerGrade; } }
	public Dictionary<string,ItemMasterData> items { get { return _items; } }
	public LinkedList<ProductData> products { get { return _products; } }
	public Dictionary<string,ProductGroupMasterData> productGroups { get { return _productGroups; } }
	public LinkedList<VideoAdsRewardMasterData> videoAdsRewards { get { return _videoAdsRewards; } }
	public Dictionary<string,EnemyActionMasterData> enemyActions { get { return _enemyActions; } }
	public Dictionary<string,EnemyMasterData> enemies { get { return _enemies; } }
	public Dictionary<string,EnemyDropMasterData> enemyDrops { get { return _enemyDrops; } }
	public Dictionary<string,DungeonData> dungeons { get { return _dungeons; } }
	public LinkedList<DungeonLinkMasterData> dungeonLinks { get { return _dungeonLinks; } }
	public Dictionary<DungeonType,DungeonData> extraDungeons { get { return _extraDungeons; } }
	public Dictionary<DungeonType,ExtraDungeonMasterData> extraDungeonInfos { get { return _extraDungeonInfos; } }
	public QuestData openingQuest { get { return _openingQuest; } }
	public Dictionary<string,QuestData> quests { get { return _quests; } }
	public Dictionary<string,TownEventData> townEventTable { get { return _townEventTable; } }
	public LinkedList<TownEventData> townEvents { get { return _townEvents; } }
	public Dictionary<string,QuestEventData> events { get { return _events; } }
	public LinkedList<StoryProgressMasterData> storyProgresses { get { return _storyProgresses; } }
	public Dictionary<EventCharacterType,EventCharacterMasterData> eventCharacters { get { return _eventCharacters; } }
	public Dictionary<TutorialQuestEventTiming,TutorialQuestEventData> tutorialQuestEvents { get { return _tutorialQuestEvents; } }
	public Dictionary<TutorialTownEventTiming,TutorialTownEventData> tutorialTownEvents { get { return _tutorialTownEvents; } }
	public Dictionary<TutorialQuestEventTiming,TutorialDungeonUILimitMasterData> tutorialDungeonUILimits { get { return _tutorialDungeonUILimits; } }
	public Dictionary<TutorialTownEventTiming,TutorialTownUILimitMasterData> tutorialTownUILimits { get { return _tutorialTownUILimits; } }
	public Dictionary<string,HelpMasterData> helpTable { get { return _helpTable; } }
	public LinkedList<HelpMasterData> helps { get { return _helps; } }
	public LinkedList<StaffData> staffs { get { return _staffs; } }
	#endregion

	/// <summary>
	/// Only when no instance exists and the flag is still clear does this set the flag and then
	/// create the singleton, so Awake sees the flag and skips the synchronous load; Start then runs
	/// initialize as a coroutine. The returned enumerator finishes once initialized is true, so
	/// callers yield it from their own coroutine. If the instance already loaded synchronously in
	/// Awake, the wait ends at once.
	/// </summary>
	public static IEnumerator initializeLazily() {
		if(rawInstance == null && _useLazyInitializing == false) {
			_useLazyInitializing = true;
			SingletonGameObject<DataManager>.getInstance();
		}
		return instance.waitForInitialize();
	}

	/// <summary>
	/// Yields null every frame until initialize sets _initialized as its last step.
	/// </summary>
	public IEnumerator waitForInitialize() {
		while(initialized == false) {
			yield return null;
		}
	}

	/// <summary>
	/// Packs the current play data and suspended dungeon run into a new SaveData and hands it to
	/// SaveDataUtil under the given slot.
	/// </summary>
	public void save(uint index = 0) {
		SaveData data = new SaveData();
		data.playData = _playData;
		data.dungeonPlayData = _dungeonPlayData;
		SaveDataUtil.save(data, index);
	}

	/// <summary>
	/// Returns false and leaves the current state untouched when the slot has no playData.
	/// Otherwise it replaces both fields, then drops a suspended run whose questKey is not in
	/// _quests. This needs _quests to be filled, which is why initialize calls it after initQuests.
	/// The assert reports only a non-empty unknown key.
	/// </summary>
	public bool load(uint index = 0) {
		var data = SaveDataUtil.load(index);
		if(data.playData != null) {
			_playData = data.playData;
			_dungeonPlayData = data.dungeonPlayData;
			if(_dungeonPlayData != null) {
				string questKey = _dungeonPlayData.questKey;
				if(_quests.ContainsKey(questKey) == false) {
					DebugUtil.assert(string.IsNullOrEmpty(questKey), "[セーブデータ読み込み] 存在しないクエストのため中断データを無視しました");
					_dungeonPlayData = null;
				}
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Removes the stored save through SaveDataUtil, then rebuilds in-memory play data from the
	/// player spec and item presets. Nothing is written back here.
	/// </summary>
	public void deleteSaveData() {
		SaveDataUtil.delete();
		initPlayData();
	}

	public void initializeAds() {
		AdsManager.Initialize();
	}

	/// <summary>
	/// Does nothing if IAP is already initialized or still initializing. Otherwise it starts
	/// initIAP as a coroutine on this object.
	/// </summary>
	public void initializeIAP() {
		if(_initializedIAP) {
			return;
		}
		if(_iapInitializer != null) {
			return;
		}
		_iapInitializer = initIAP();
		StartCoroutine(_iapInitializer);
	}

	// IAPLimitApp の適用
	public bool applyIAPReceipt() {
		// Returns false without touching play data until IAP setup has finished. For each
		// configured product it adds the in-app name to productKeys when a receipt exists and
		// removes it otherwise. The Add and Remove results are OR-ed, so one real change triggers
		// a single save. Example: a bought product not yet in the set makes Add return true, so
		// the data is saved and true is returned.
		if(initializedIAP == false) {
			return false;
		}
		// Requires playData to be non-null; initIAP waits for that before calling here.
		var products = playData.productKeys;
		bool changed = false;
		
		// レシートがある？
		foreach(var iap in IAPProducts.products) {
			string productNameInApp = iap._ProductNameInApp;
			if(IAPManager.HasReceipt(productNameInApp)) {
				changed |= products.Add(productNameInApp);
			} else {
				changed |= products.Remove(productNameInApp);
			}
		}
		if(changed) {
			save();
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// After the base singleton setup, this pumps initialize(false) with MoveNext until it ends.
	/// With isAsync false the resources load synchronously and the parser's yields are just stepped
	/// over, so all tables and play data are ready by the end of Awake.
	/// </summary>
	protected override void Awake() {
		base.Awake();
		if(_useLazyInitializing == false) {
			var init = initialize(false);
			while(init.MoveNext()) {}
		}
	}

	private void Start() {
		// _initialized is true here only when Awake loaded synchronously, so IAP and ads start
		// now. On the lazy path only the data load is started.
		if(_initialized) {
			initializeIAP();
			initializeAds();
		} else {
			StartCoroutine(initialize());
		}
		// Cleared so that a later instance created without initializeLazily loads synchronously
		// again.
		_useLazyInitializing = false;
	}

	/// <summary>
	/// Preloads every ResourcePath.Reference asset, yielding on each load when isAsync is true. It
	/// then drives each table initializer in order, loads slot 0 or creates new play data, and
	/// unloads unused assets. _initialized is set last, so waiters never see partly loaded tables.
	/// </summary>
	private IEnumerator initialize(bool isAsync = true) {
		// Save Resoutces
		foreach(ResourcePath.Reference type in Enum.GetValues(typeof(ResourcePath.Reference))) {
			string path = ResourcePath.getPath(type);
			if(isAsync) {
				yield return ResourceManager.instance.loadAsync<ScriptableObject>(path);
			} else {
				ResourceManager.instance.load<ScriptableObject>(path);
			}
		}

		// 名前解決の依存関係に注意
		var initializers = new IEnumerator[] {
			initLocaleData(),
			initSystemData(),
			initItems(),
			initEnemies(),
			initEventCharacters(),
			initQuestEvents(),
			initDungeons(),
			initQuests(),
			initProducts(),
			initTownEvents(),
			initStory(),
			initHelps(),
			initTutorial(),
			initStaffs()
		};
		// The initializer enumerators are all created up front, but their bodies only run on
		// MoveNext, so each step runs to completion in array order. Each inner yield is passed
		// outward, letting either the Unity coroutine or Awake's loop pace it.
		foreach(var initializer in initializers) {
			while(initializer.MoveNext()) {
				yield return initializer.Current;
			}
		}

		// load must follow initQuests to validate a suspended run, and initPlayData needs the
		// player spec and presets loaded by earlier steps.
		if(load(0) == false) {
			initPlayData();
		}

		cleanResources();

		_initialized = true;
		DebugUtil.log("[DataManager] initialized.");
	}

	/// <summary>
	/// Pops each listed name from ResourceManager, then asks Unity to unload assets that are no
	/// longer referenced.
	/// </summary>
	private void cleanResources() {
		// Delete Other
		string[] names = {};
		foreach(var name in names) {
			ResourceManager.instance.pop<UnityEngine.Object>(name);
		}
		Resources.UnloadUnusedAssets();
		DebugUtil.log("[DataManager] clean resources.");
	}

	/// <summary>
	/// If IAPManager is not initialized yet, this initializes it with the product list and waits
	/// until it reports ready. It then polls every frame for each product's localized info and
	/// stores it once non-null, waiting one extra frame per product. A product whose info stays
	/// null keeps this loop polling.
	/// </summary>
	private IEnumerator initIAP() {
		if(_initializedIAP) {
			yield break;
		}

		var iapProducts = IAPProducts.products;
		if(IAPManager.IsInitialized == false) {
			IAPManager.Initialize(iapProducts);
			yield return new WaitUntil(()=> IAPManager.IsInitialized);
		}
		int length = iapProducts.Length;
		for(int i = 0; i < length; ++i) {
			string name = iapProducts[i]._ProductNameInApp;
			while(true) {
				var info = IAPManager.GetLocalizedProductInfo(name);
				if(info != null) {
					_iapProducts[name] = info;
					break;
				}
				yield return null;
			}
			yield return null;
		}
		// The data load may still be running on the lazy path, and applyIAPReceipt below reads
		// playData.
		yield return new WaitWhile(()=> playData == null);

		// The initializer is cleared and the flag set before applyIAPReceipt runs, because that
		// method returns early while initializedIAP is false.
		_iapInitializer = null;
		_initializedIAP = true;
		
		// Init IAPLimitedApp
		applyIAPReceipt();
		
		DebugUtil.log("[DataManager] initialized: IAP");
	}

	/// <summary>
	/// Builds new play data from the player spec. The name is copied only when defaultName is
	/// non-empty, so PlayData keeps its own default otherwise. Each preset adds countInBag to the
	/// bag and countInBox to the box. Any suspended run is dropped, and nothing is saved here.
	/// </summary>
	private void initPlayData() {
		var playData = new PlayData(true);
		if(string.IsNullOrEmpty(playerSpec.defaultName) == false) {
			playData.name = playerSpec.defaultName;
		}
		playData.level = playerSpec.defaultLevel;
		playData.setMoney(playerSpec.defaultMoney);
		foreach(var preset in _presets) {
			playData.itemsInBag.addIdentifiedItem(preset.item, preset.countInBag);
			playData.itemsInBox.addIdentifiedItem(preset.item, preset.countInBox);
		}

		_playData = playData;
		_dungeonPlayData = null;

		DebugUtil.log("[DataManager] initialized: PlayData");
	}

	/// <summary>
	/// Clears the locale, then parses every text asset under the locale path. Each row is passed to
	/// _locale.set with its asset's file name, so entries are grouped by source file.
	/// </summary>
	private IEnumerator initLocaleData() {
		IEnumerator process = null;

		_locale.clear();
		process = loadAllFromCsv<LocaleMasterData, LocaleMasterData.Indexes>(ResourcePath.MasterData.LocaleData, (string name, LocaleMasterData data)=> {
			_locale.set(name, data);
		});
		while(process.MoveNext()) {
			yield return process.Current;
		}

		DebugUtil.log("[DataManager] initialized: LocaleData");
		yield break;
	}

	/// <summary>
	/// The callback runs once per data row, so for the system and player spec tables the last row
	/// in the file wins. Grade rows accumulate, and refresh runs once after all of them are added.
	/// </summary>
	private IEnumerator initSystemData() {
		IEnumerator process = null;

		process = loadFromCsv<SystemMasterData, SystemMasterData.Indexes>(ResourcePath.MasterData.SystemData,
				(SystemMasterData data)=> {
			_system = data;
		});
		while(process.MoveNext()) {
			yield return process.Current;
		}
		process = loadFromCsv<PlayerSpecMasterData, PlayerSpecMasterData.Indexes>(ResourcePath.MasterData.PlayerSpecData,
				(PlayerSpecMasterData data)=> {
			_playerSpec = data;
		});
		while(process.MoveNext()) {
			yield return process.Current;
		}

		_playerGrade.clear();
		process = loadFromCsv<PlayerGradeMasterData, PlayerGradeMasterData.Indexes>(ResourcePath.MasterData.PlayerGradeData,
				(PlayerGradeMasterData data)=> {
			_playerGrade.add(data);
		});
		while(process.MoveNext()) {
			yield return process.Current;
		}
		_playerGrade.refresh();

		DebugUtil.log("[DataManager] initialized: SystemData");
	}

	/// <summary>
	/// Gives items sequential ids in file order before storing them by key. A duplicate key
	/// replaces the earlier entry but still uses up an id; rows A, B, A give A→2 and B→1.
	/// </summary>
	private IEnumerator initItems() {
		IEnumerator process = null;

		uint id = 0;

		_items.Clear();
		process = loadFromCsv<ItemMasterData, ItemMasterData.Indexes>(ResourcePath.MasterData.ItemData, (ItemMasterData data)=> {
			data.id = id;
			++id;
			_items[data.key] = data;
		});
		while(process.MoveNext()) {
			yield return process.Current;
		}

		// Presets keep file order; initPlayData applies them when no save exists.
		_presets.Clear();
		process = loadFromCsv<ItemPresetMasterData, ItemPresetMasterData.Indexes>(ResourcePath.MasterData.ItemPreset, (ItemPresetMasterData data)=> {
			_presets.AddLast(data);
		});
		while(process.MoveNext()) {
			yield return process.Current;
		}

		DebugUtil.log("[DataManager] initialized: Items");
	}

	/// <summary>
	/// Loads product groups by key first, then wraps each product row in ProductData. Products get
	/// sequential ids starting at 0 in file order, and video ad rewards keep file order.
	/// </summary>
	private IEnumerator initProducts() {
		IEnumerator process = null;

		// 先に商品スロットを拾得
		_productGroups.Clear();
		process = loadFromCsv<ProductGroupMasterData, ProductGroupMasterData.Indexes>(ResourcePath.MasterData.ProductGroupData, (ProductGroupMasterData data)=> {
			_productGroups[data.key] = data;
		});
		while(process.MoveNext()) {
			yield return process.Current;
		}

		// 商品
		uint id = 0;
		_products.Clear();
		process = loadFromCsv<ProductMasterData, ProductMasterData.Indexes>(ResourcePath.MasterData.ProductData, (ProductMasterData data)=> {
			data.id = id;
			++id;
			_products.AddLast(new ProductData(data));
		});
		while(process.MoveNext()) {
			yield return process.Current;
		}

		// 広告
		_videoAdsRewards.Clear();
		process = loadFromCsv<VideoAdsRewardMasterData, VideoAdsRewardMasterData.Indexes>(
				ResourcePath.MasterData.VideoAdsRewardData, (VideoAdsRewardMasterData data)=> {
			_videoAdsRewards.AddLast(data);
		});
		while(process.MoveNext()) {
			yield return process.Current;
		}

		DebugUtil.log("[DataManager] initialized: Products");
	}

	/// <summary>
	/// Loads actions, then drops, then enemies, each keyed by its key. A later duplicate key
	/// replaces the earlier entry.
	/// </summary>
	private IEnumerator initEnemies() {
		IEnumerator process = null;

		_enemyActions.Clear();
		process = loadFromCsv<EnemyActionMasterData, EnemyActionMasterData.Indexes>(ResourcePath.MasterData.EnemyActionData, (EnemyActionMasterData data)=> {
			_enemyActions[data.key] = data;
		});
		while(process.MoveNext()) {
			yield return process.Current;
		}

		_enemyDrops.Clear();
		process = loadFromCsv<EnemyDropMasterData, EnemyDropMasterData.Indexes>(ResourcePath.MasterData.EnemyDropData, (EnemyDropMasterData data)=> {
			_enemyDrops[data.key] = data;
		});
		while(process.MoveNext()) {
			yield return process.Current;
		}

		_enemies.Clear();
		process = loadFromCsv<EnemyMasterData, EnemyMasterData.Indexes>(ResourcePath.MasterData.EnemyData, (EnemyMasterData data)=> {
			_enemies[data.key] = data;
		});
		while(process.MoveNext()) {
			yield return process.Current;
		}

		DebugUtil.log("[DataManager] initialized: Enemies");
	}

	/// <summary>
	/// Each row becomes one DungeonData stored by key. Extra types are also indexed by type on the
	/// same object, so quests later added through _dungeons show through _extraDungeons too.
	/// </summary>
	private IEnumerator initDungeons() {
		IEnumerator process = null;

		// ダンジョン本体
		_dungeons.Clear();
		_extraDungeons.Clear();
		process = loadFromCsv<DungeonMasterData, DungeonMasterData.Indexes>(ResourcePath.MasterData.DungeonData, (DungeonMasterData data)=> {
			var dungeon = new DungeonData(data);
			_dungeons[data.key] = dungeon;
			if(DungeonTypeUtil.isExtra(data.type)) {
				_extraDungeons[data.type] = dungeon;
			}
		});
		while(process.MoveNext()) {
			yield return process.Current;
		}

		// 隣接情報
		_dungeonLinks.Clear();
		process = loadFromCsv<DungeonLinkMasterData, DungeonLinkMasterData.Indexes>(ResourcePath.MasterData.DungeonLinkData, (DungeonLinkMasterData data)=> {
			_dungeonLinks.AddLast(data);
		});
		while(process.MoveNext()) {
			yield return process.Current;
		}

		// ダンジョン追加情報
		_extraDungeonInfos.Clear();
		process = loadFromCsv<ExtraDungeonMasterData, ExtraDungeonMasterData.Indexes>(ResourcePath.MasterData.ExtraDungeonData, (ExtraDungeonMasterData data)=> {
			_extraDungeonInfos[data.type] = data;
		});
		while(process.MoveNext()) {
			yield return process.Current;
		}

		DebugUtil.log("[DataManager] initialized: Dungeons");
	}

	/// <summary>
	/// Runs four passes over the quest tables: quests themselves, then rounds, encounters and
	/// treasures, which attach to quests by key. Each later pass treats a blank key as the previous
	/// row's key, so continuation rows stay under one quest.
	/// </summary>
	private IEnumerator initQuests() {
		IEnumerator process = null;

		// クエスト情報
		{
			// Chains quests in file order. For example, rows Q1 and then Q2 with a blank trigger
			// give Q2 the triggerKey "Q1". A first chained quest with a blank trigger gets the
			// empty string.
			string lastKey = string.Empty;
			_quests.Clear();
			process = loadFromCsv<QuestMasterData, QuestMasterData.Indexes>(ResourcePath.MasterData.QuestData, (QuestMasterData data)=> {
				// Debug quests are skipped entirely: they are not stored, not linked to a dungeon
				// and not used in the chain.
				if(data.type == QuestType.Debug) {
					return;
				}

				// Opening quests neither inherit a trigger nor become the previous key for the
				// next quest.
				if(data.type != QuestType.Debug && data.type != QuestType.Opening) {
					if(string.IsNullOrEmpty(data.triggerKey)) {
						data.triggerKey = lastKey;
					}
					lastKey = data.key;
				}

				var quest = new QuestData(data);
				DungeonData dungeon = null;
				// Appends the quest to its dungeon's list in file order; initDungeons must already
				// have run.
				if(_dungeons.TryGetValue(data.dungeonKey, out dungeon)) {
					dungeon.quests.Add(quest);
				} else {
					DebugUtil.assert(false, "[QuestData] Dungeon is not found: " + data.dungeonKey);
				}
				// The assert reports a second opening quest, and the later one replaces the stored
				// one.
				if(quest.isOpening) {
					DebugUtil.assert(_openingQuest == null, "[QuestData] Opening quest is duplicate: " + data.key);
					_openingQuest = quest;
				}
				_quests[data.key] = quest;
			});
		}
		while(process.MoveNext()) {
			yield return process.Current;
		}

		// ラウンド情報
		{
			// Round rows with a blank key continue the quest of the row above.
			string lastKey = null;
			process = loadFromCsv<QuestRoundMasterData, QuestRoundMasterData.Indexes>(ResourcePath.MasterData.QuestRoundData, (QuestRoundMasterData data)=> {
				if(string.IsNullOrEmpty(data.key)) {
					DebugUtil.assert(!string.IsNullOrEmpty(lastKey), "[QuestRoundData] Key is none.");
					data.key = lastKey;
				} else {
					lastKey = data.key;
				}
				QuestData quest = null;
				if(_quests.TryGetValue(data.key, out quest)) {
					// A sequence row is merged into the quest's last round instead of starting a
					// new one.
					if(data.isSequence) {
						var round = quest.finalRound;
						round.combine(data);
					} else {
						var round = new QuestRoundData(data);
						quest.rounds.Add(round);
					}
				} else {
					DebugUtil.assert(false, "[QuestRoundData] Quest is not found: " + data.key);
				}
			});
		}
		while(process.MoveNext()) {
			yield return process.Current;
		}

		// 敵出現情報
		{
			string lastKey = null;
			// Encounter rows are kept in file order per quest, with a blank key meaning the quest
			// of the row above.
			process = loadFromCsv<QuestEncounterMasterData, QuestEncounterMasterData.Indexes>(ResourcePath.MasterData.QuestEncounterData, (QuestEncounterMasterData data)=> {
				if(string.IsNullOrEmpty(data.key)) {
					DebugUtil.assert(!string.IsNullOrEmpty(lastKey), "[QuestEncounterData] Key is none.");
					data.key = lastKey;
				} else {
					lastKey = data.key;
				}
				QuestData quest = null;
				if(_quests.TryGetValue(data.key, out quest)) {
					quest.encounters.Add(data);
				} else {
					DebugUtil.assert(false, "[QuestEncounterData] Quest is not found: " + data.key);
				}
			});
		}
		while(process.MoveNext()) {
			yield return process.Current;
		}

		// 宝
		{
			string lastKey = null;
			// Treasure rows follow the same blank-key continuation and file order as encounters.
			process = loadFromCsv<QuestTreasureMasterData, QuestTreasureMasterData.Indexes>(ResourcePath.MasterData.QuestTreasureData, (QuestTreasureMasterData data)=> {
				if(string.IsNullOrEmpty(data.key)) {
					DebugUtil.assert(!string.IsNullOrEmpty(lastKey), "[QuestTreasureData] Key is none.");
					data.key = lastKey;
				} else {
					lastKey = data.key;
				}
				QuestData quest = null;
				if(_quests.TryGetValue(data.key, out quest)) {
					quest.treasures.Add(data);
				} else {
					DebugUtil.assert(false, "[QuestTreasureData] Quest is not found: " + data.key);
				}
			});
		}
		while(process.MoveNext()) {
			yield return process.Current;
		}

		DebugUtil.log("[DataManager] initialized: Quests");
	}

	/// <summary>
	/// Stores each character by type; a later row of the same type replaces the earlier one.
	/// </summary>
	private IEnumerator initEventCharacters() {
		IEnumerator process = null;

		// 本体
		_eventCharacters.Clear();
		process = loadFromCsv<EventCharacterMasterData, EventCharacterMasterData.Indexes>(ResourcePath.MasterData.EventCharacterData, (EventCharacterMasterData data)=> {
			_eventCharacters[data.type] = data;
		});
		while(process.MoveNext()) {
			yield return process.Current;
		}

		DebugUtil.log("[DataManager] initialized: EventCharacters");
	}

	/// <summary>
	/// A blank key continues the event above. Each key gets one QuestEventData, created on first
	/// sight, that collects its rows in file order; rows E1, blank, E2 give E1 two rows and E2 one.
	/// </summary>
	private IEnumerator initQuestEvents() {
		IEnumerator process = null;

		// イベント情報
		string lastKey = null;
		_events.Clear();
		process = loadFromCsv<QuestEventMasterData, QuestEventMasterData.Indexes>(ResourcePath.MasterData.QuestEventData, (QuestEventMasterData data)=> {
			if(string.IsNullOrEmpty(data.key)) {
				DebugUtil.assert(!string.IsNullOrEmpty(lastKey), "[QuestEventData] Key is none.");
				data.key = lastKey;
			} else {
				lastKey = data.key;
			}
			QuestEventData _event;
			if(_events.TryGetValue(data.key, out _event) == false) {
				_events[data.key] = new QuestEventData(data.key);
			}
			_events[data.key].add(data);
		});
		while(process.MoveNext()) {
			yield return process.Current;
		}

		DebugUtil.log("[DataManager] initialized: QuestEvents");
	}

	/// <summary>
	/// Starts the table with a default group that has null master data, stored under the
	/// empty-string key and placed first in the list. The file's groups follow in file order.
	/// </summary>
	private IEnumerator initTownEvents() {
		IEnumerator process = null;

		// イベントグループ
		_townEventTable.Clear();
		_townEvents.Clear();
		var group = new TownEventData(null);
		_townEventTable[string.Empty] = group;
		_townEvents.AddLast(group);
		process = loadFromCsv<TownEventGroupMasterData, TownEventGroupMasterData.Indexes>(ResourcePath.MasterData.TownEventGroupData,
			(TownEventGroupMasterData data)=> {
			var _group = new TownEventData(data);
			_townEventTable[data.key] = _group;
			_townEvents.AddLast(_group);
		});
		while(process.MoveNext()) {
			yield return process.Current;
		}

		// イベント情報
		string lastKey = string.Empty;
		process = loadFromCsv<TownEventMasterData, TownEventMasterData.Indexes>(ResourcePath.MasterData.TownEventData, (TownEventMasterData data)=> {
			if(string.IsNullOrEmpty(data.groupKey)) {
				data.groupKey = lastKey;
			} else {
				lastKey = data.groupKey;
			}
			TownEventData townEventData = null;
			if(_townEventTable.TryGetValue(data.groupKey, out townEventData) == false) {
				DebugUtil.assert(false, "[TownEventData] TownEventGroupData is not found: " + data.groupKey);
			}
			// The group's add returns false for a duplicate entry, which is reported with the
			// row's character.
			if(townEventData.add(data) == false) {
				DebugUtil.assert(false, "[TownEventData] TownEventData is duplicate: " + data.character);
			}
		});
		while(process.MoveNext()) {
			yield return process.Current;
		}

		DebugUtil.log("[DataManager] initialized: TownEvents");
	}

	/// <summary>
	/// Keeps story progress rows in file order.
	/// </summary>
	private IEnumerator initStory() {
		IEnumerator process = null;

		// ストーリーの進行
		_storyProgresses.Clear();
		process = loadFromCsv<StoryProgressMasterData, StoryProgressMasterData.Indexes>(ResourcePath.MasterData.StoryProgressData,
				(StoryProgressMasterData data)=> {
			_storyProgresses.AddLast(data);
		});
		while(process.MoveNext()) {
			yield return process.Current;
		}

		DebugUtil.log("[DataManager] initialized: Story");
	}

	/// <summary>
	/// Each help row is stored both by key and in file order.
	/// </summary>
	private IEnumerator initHelps() {
		IEnumerator process = null;

		_helpTable.Clear();
		_helps.Clear();
		process = loadFromCsv<HelpMasterData, HelpMasterData.Indexes>(ResourcePath.MasterData.HelpData, (HelpMasterData data)=> {
			_helpTable[data.key] = data;
			_helps.AddLast(data);
		});
		while(process.MoveNext()) {
			yield return process.Current;
		}

		DebugUtil.log("[DataManager] initialized: Helps");
	}

	/// <summary>
	/// In the two event passes an Invalid timing continues the timing of the row above. Each timing
	/// gets one container collecting its rows in file order. The UI limit tables hold one row per
	/// timing, with the last row winning.
	/// </summary>
	private IEnumerator initTutorial() {
		IEnumerator process = null;

		// 冒険：イベント情報
		{
			var lastTiming = TutorialQuestEventTiming.Invalid;
			_tutorialQuestEvents.Clear();
			process = loadFromCsv<TutorialQuestEventMasterData, TutorialQuestEventMasterData.Indexes>(ResourcePath.MasterData.TutorialQuestEventData,
					(TutorialQuestEventMasterData data)=> {
				if(data.timing == TutorialQuestEventTiming.Invalid) {
					DebugUtil.assert(lastTiming != TutorialQuestEventTiming.Invalid, "[TutorialQuestEventData] TutorialTiming is invalid.");
					data.timing = lastTiming;
				} else {
					lastTiming = data.timing;
				}
				TutorialQuestEventData _tutorialQuestEvent;
				if(_tutorialQuestEvents.TryGetValue(data.timing, out _tutorialQuestEvent) == false) {
					_tutorialQuestEvents[data.timing] = new TutorialQuestEventData(data.timing);
				};
				_tutorialQuestEvents[data.timing].add(data);
			});
		}
		while(process.MoveNext()) {
			yield return process.Current;
		}

		// 街：イベント情報
		{
			var lastTiming = TutorialTownEventTiming.Invalid;
			_tutorialTownEvents.Clear();
			process = loadFromCsv<TutorialTownEventMasterData, TutorialTownEventMasterData.Indexes>(ResourcePath.MasterData.TutorialTownEventData,
					(TutorialTownEventMasterData data)=> {
				if(data.timing == TutorialTownEventTiming.Invalid) {
					DebugUtil.assert(lastTiming != TutorialTownEventTiming.Invalid, "[TutorialTownEventData] TutorialTiming is invalid.");
					data.timing = lastTiming;
				} else {
					lastTiming = data.timing;
				}
				TutorialTownEventData _tutorialTownEvent;
				if(_tutorialTownEvents.TryGetValue(data.timing, out _tutorialTownEvent) == false) {
					_tutorialTownEvents[data.timing] = new TutorialTownEventData(data.timing);
				}
				_tutorialTownEvents[data.timing].add(data);
			});
		}
		while(process.MoveNext()) {
			yield return process.Current;
		}

		// ダンジョン限定UI
		_tutorialDungeonUILimits.Clear();
		process = loadFromCsv<TutorialDungeonUILimitMasterData, TutorialDungeonUILimitMasterData.Indexes>(ResourcePath.MasterData.TutorialDungeonUILimitData,
				(TutorialDungeonUILimitMasterData data)=> {
			_tutorialDungeonUILimits[data.timing] = data;
		});
		while(process.MoveNext()) {
			yield return process.Current;
		}

		// 街限定UI
		_tutorialTownUILimits.Clear();
		process = loadFromCsv<TutorialTownUILimitMasterData, TutorialTownUILimitMasterData.Indexes>(ResourcePath.MasterData.TutorialTownUILimitData,
				(TutorialTownUILimitMasterData data)=> {
			_tutorialTownUILimits[data.timing] = data;
		});
		while(process.MoveNext()) {
			yield return process.Current;
		}

		DebugUtil.log("[DataManager] initialized: Tutorial");
	}

	/// <summary>
	/// Groups staff rows into pages. A blank type or title inherits the previous one, and a page
	/// starts when the row's flag is set or the type differs from the previous row. Example: rows
	/// (Dev), (blank type), (Art) give two pages, Dev with two rows and Art with one; the first row
	/// with a type always starts a page.
	/// </summary>
	private IEnumerator initStaffs() {
		IEnumerator process = null;
		
		var lastType = StaffType.Invalid;
		var lastTitle = string.Empty;
		StaffData lastData = null;

		_staffs.Clear();
		process = loadFromCsv<StaffMasterData, StaffMasterData.Indexes>(ResourcePath.MasterData.StaffData, (StaffMasterData data)=> {
			var newPage = data.newPage;
			if(data.type == StaffType.Invalid) {
				DebugUtil.assert(lastType != StaffType.Invalid, "[StaffData] Type is invalid.");
				data.type = lastType;
			} else {
				if(lastType != data.type) {
					newPage = true;
				}
				lastType = data.type;
			}
			
			if(string.IsNullOrEmpty(data.title)) {
				data.title = lastTitle;
			} else {
				lastTitle = data.title;
			}

			if(newPage) {
				lastData = new StaffData(data);
				_staffs.AddLast(lastData);
			} else {
				lastData.add(data);
			}
		});
		while(process.MoveNext()) {
			yield return process.Current;
		}

		DebugUtil.log("[DataManager] initialized: Staffs");
	}

	#region Utility
	/// <summary>
	/// Loads a single text asset for the table type through ResourceManager and parses its text.
	/// </summary>
	private IEnumerator loadFromCsv<MasterData, Indexes>(ResourcePath.MasterData type, Action<MasterData> callback)
				where MasterData : AbstractMasterData<Indexes>, new()
				where Indexes : AbstractMasterDataIndexes, new() {
		string path = ResourcePath.getPath(type);
		var asset = ResourceManager.instance.load<TextAsset>(path, false);
		return loadFromCsv<MasterData, Indexes>(asset.text, callback);
	}

	/// <summary>
	/// Parses every text asset found at the table's path, one after another. Each row is passed on
	/// together with its asset's name.
	/// </summary>
	private IEnumerator loadAllFromCsv<MasterData, Indexes>(ResourcePath.MasterData type, Action<string,MasterData> callback)
				where MasterData : AbstractMasterData<Indexes>, new()
				where Indexes : AbstractMasterDataIndexes, new() {
		string path = ResourcePath.getPath(type);
		var assets = ResourceManager.instance.loadAll<TextAsset>(path, false);
		foreach(var asset in assets) {
			var process = loadFromCsv<MasterData, Indexes>(asset.text, (data)=> {
				callback(asset.name, data);
			});
			while(process.MoveNext()) {
				yield return process.Current;
			}
		}
	}

	/// <summary>
	/// Treats the first line as the header that sets up column indexes; each later line is exactly
	/// one record. Fields are split on commas, and a field ending in a backslash is an escaped
	/// comma joined with the next field. Example: a\,b,c gives "a,b" and "c". Empty text produces
	/// no callbacks.
	/// </summary>
	private IEnumerator loadFromCsv<MasterData, Indexes>(string csv, Action<MasterData> callback)
				where MasterData : AbstractMasterData<Indexes>, new()
				where Indexes : AbstractMasterDataIndexes, new() {

		var reader = new StringReader(csv);
		var buffer = new List<string>();

		uint count = 0;
		uint unitCount = 0;
		var lastTime = TimeUtil.getNow();

		if(reader.Peek() > -1) {
			var firstRecord = reader.ReadLine().Split(',');
			Indexes indexes = new Indexes();
			indexes.setup(firstRecord);
			
			if(indexes != null) {
				while(reader.Peek() > -1) {
					buffer.Clear();
					string recordIntegrated = null;

					string loadedRecord = reader.ReadLine();
					var recordFragments = loadedRecord.Split(',');
					for(int i = 0; i < recordFragments.Length; ++i) {
						var fragment = recordFragments[i];
						// The backslash is dropped and the comma restored; a run of escaped fields
						// keeps accumulating here.
						if(fragment.EndsWith("\\")) {
							// closed string literal aka "\,"
							// fragment is "..\"
							string line = fragment.Substring(0, fragment.Length-1) + ",";
							recordIntegrated = recordIntegrated == null ? line : recordIntegrated + line;
						} else {
							if(recordIntegrated != null) {
								// opend string literal
								buffer.Add(recordIntegrated + fragment);
								recordIntegrated = null;
							} else {
								// plane text
								buffer.Add(fragment);
							}
						}
					}
					// opend string literal!
					if(recordIntegrated != null) {
						// An escaped field at the end of the line is kept with its trailing comma,
						// so x\ becomes "x,".
						buffer.Add(recordIntegrated);
					}
					
					var masterData = new MasterData();
					// The master data maps fields by the header's column indexes, and each
					// finished row goes straight to the callback before the next line is read.
					masterData.setup(indexes, buffer.ToArray());
					callback(masterData);
					
					++count;
					// After every 20 rows the elapsed time since the last yield is checked, and a
					// frame is yielded only once it passes 0.025 seconds. When driven by Awake's
					// MoveNext loop, these yields cost nothing.
					if(count >= parseRowsUnit) {
						count = 0;
						++unitCount;
						
						var now = TimeUtil.getNow();
						if((now - lastTime).TotalSeconds > parseTimeUnit) {
							unitCount = 0;
							
							yield return null;
							// The clock is reset after the yield, so time spent in other frames is
							// not counted against the next chunk.
							lastTime = TimeUtil.getNow();
						}
					}
				}
			}
		}
	}
	#endregion
}
