/*
 * Serializable save state for one player: level, experience, money, bag and box items, completed
 * quests and tutorials, unlocked product groups and purchased product keys. Derived numbers such
 * as salary, required experience, capacities, penalties and current reward entries come from
 * master data on the DataManager singleton, so most getters need that singleton loaded. The level
 * and money setters clamp to Definitions limits, and processExp converts stored experience into
 * levels. After Unity deserializes the object, OnAfterDeserialize resizes the quest counters,
 * strips keys unknown to the current master data, and moves a legacy single name into the
 * per-language name table.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class PlayData : ISerializationCallbackReceiver {
	//========================================
	// 辞書クラス
	//========================================
	[Serializable] class NameDictionaryEntry : SerializableDictionaryEntry<string, string> {}
	/// <summary>
	/// Maps a language code to the player name; see the name property.
	/// </summary>
	[Serializable] class NameDictionary : SerializableDictionary<string, string, NameDictionaryEntry> {}
	
	//========================================
	// 定数
	//========================================
	const uint LEVEL_THRESHOLD = Definitions.maxLevel;
	const ulong MONEY_THRESHOLD = Definitions.maxMoney;
	const uint MAX_BAG_CAPACITY_LEVEL = Definitions.maxBagCapacityLevel;
	/// <summary>
	/// Length of _completedQuestCounts, one slot per rank. OnAfterDeserialize pads or truncates
	/// saved arrays to this size.
	/// </summary>
	const int COMPLETED_QUEST_RANK_COUNT = 5;

	//========================================
	// フィールド
	//========================================
	[SerializeField]
	uint _version = 0;
	
	/// <summary>
	/// Legacy single name. It is read only by OnAfterDeserialize, which moves it into _names and
	/// then empties it.
	/// </summary>
	[SerializeField]
	string _name = string.Empty;

	[SerializeField]
	NameDictionary _names = new NameDictionary();

	[SerializeField]
	uint _level = 1;
	
	[SerializeField]
	ulong _money = 0;
	
	[SerializeField]
	uint _exp = 0;
	
	[SerializeField]
	long _payStatementTimestamp = 0;
	
	[SerializeField]
	uint _bagCapacityLevel = 1;
	
	[SerializeField]
	ItemContainer _itemsInBag = new ItemContainer();
	
	[SerializeField]
	ItemContainer _itemsInBox = new ItemContainer();
	
	[SerializeField]
	StringHashSet _completedQuests = new StringHashSet();

	[SerializeField]
	uint[] _completedQuestCounts = new uint[COMPLETED_QUEST_RANK_COUNT].fill(0u);

	[SerializeField]
	StringHashSet _productGroups = new StringHashSet();

	/// <summary>
	/// Filled alongside productGroups by checkNewProducts. Nothing in this class removes entries
	/// from it.
	/// </summary>
	[SerializeField]
	StringHashSet _newProductGroups = new StringHashSet();
	
	[SerializeField]
	StringHashSet _completedTutorials = new StringHashSet();

	[SerializeField]
	StringHashSet _productKeys = new StringHashSet();
	
	/// <summary>
	/// Not marked for serialization; it is set only by the constructor.
	/// </summary>
	bool _isNewData;

	//========================================
	// コンストラクタ
	//========================================
	public PlayData(bool isNewData) {
		_isNewData = isNewData;
	}

	//========================================
	// プロパティ
	//========================================
	public uint version {
		set { _version = value; }
		get { return _version; }
	}

	public bool isNewData {
		get { return _isNewData; }
	}

	public string name {
		// Each application language keeps its own name. A name set under one language reads back
		// as string.Empty after the application switches to a language with no entry.
		set {
			var languageCode = I18N.toLanguageCode(I18N.applicationLanguage);
			_names[languageCode] = value;
		}

		get {
			var languageCode = I18N.toLanguageCode(I18N.applicationLanguage);
			string value = null;
			if (_names.TryGetValue(languageCode, out value)) {
				return value;
			} else {
				return string.Empty;
			}
		}
	}

	//========================================
	// ステータス
	//========================================
	public uint level {
		set {
			// Clamped by MathUtil.clamp between 1 and LEVEL_THRESHOLD, so for example 0 is stored
			// as 1. Reaching the maximum level also zeroes experience, so no leftover exp is kept
			// at max level.
			_level = MathUtil.clamp(value, 1, LEVEL_THRESHOLD);
			if (isMaxLevel) {
				_exp = 0;
			}
		}

		get { return _level; }
	}

	public float levelRatio {
		get { return MathUtil.calcRatio(1, LEVEL_THRESHOLD, _level); }
	}

	public bool isMaxLevel {
		get { return (_level >= LEVEL_THRESHOLD); }
	}

	public string gradeName {
		get { return playerGrade.getName(_level); }
	}

	public string gradeNameWithLevel {
		get { return playerGrade.getNameWithLevel(_level); }
	}

	public string levelText {
		get { return playerGrade.getLevelText(_level); }
	}

	public uint baseSalary {
		get { return playerGrade.getBaseSalary(_level); }
	}

	public uint nextSalary {
		get { return playerGrade.getBaseSalary(_level + 1); }
	}

	//========================================
	// ステータス・お金
	//========================================
	public ulong money {
		// The setter is protected, so outside code changes money only through setMoney, addMoney
		// and subtractMoney, all of which keep money within 0..MONEY_THRESHOLD.
		protected set { _money = MathUtil.clamp(value, 0, MONEY_THRESHOLD); }
		get { return _money; }
	}

	public bool isMaxMoney {
		get { return (_money >= MONEY_THRESHOLD); }
	}

	/**
	 * @return 逃げる時に喪失するお金
	 */
	public ulong escapePenalty {
		get {
			// The ratio comes from system master data and is applied to the current balance
			// through MathUtil.multiplyByPercentage, so the penalty grows with the money held.
			uint ratio = SingletonGameObject<DataManager>.instance.system.escapePenalty;
			return MathUtil.multiplyByPercentage(_money, ratio);
		}
	}

	/**
	 * @return 敗北時に失うお金
	 */
	public ulong defeatPenalty {
		get {
			uint ratio = SingletonGameObject<DataManager>.instance.system.defeatPenalty;
			return MathUtil.multiplyByPercentage(_money, ratio);
		}
	}

	//========================================
	// ステータス・経験値
	//========================================
	public uint exp {
		// At max level any assigned value is stored as 0. Below max the value is stored as given
		// and causes no level-up; call processExp for that.
		set { _exp = (isMaxLevel ? 0 : value); }
		get { return _exp; }
	}

	public uint requiredExpToNextLevel {
		get { return playerSpec.getRequiredExpTo(_level + 1); }
	}

	public uint restExpToNextLevel {
		get {
			uint requiredExp = requiredExpToNextLevel;
			// Returns 0 when the required amount is 0 (treated as "no next level", as in
			// processExp) or already reached. Otherwise it returns the gap; for example, required
			// 100 with exp 30 gives 70.
			return ( 0 >= requiredExp || requiredExp <= exp) ? 0 : (requiredExp - exp);
		}
	}

	public long payStatementTimestamp {
		set { _payStatementTimestamp = value; }
		get { return _payStatementTimestamp; }
	}

	public uint maxCost {
		get { return playerSpec.getCost(level); }
	}
	
	public uint bagCapacityLevel {
		set { _bagCapacityLevel = value; }
		get { return _bagCapacityLevel; }
	}

	/**
	 * @return バッグ容量
	 */
	public uint bagCapacity {
		// Grows with bagCapacityLevel, which addSpecialItem raises.
		get { return playerSpec.getBagCapacity(bagCapacityLevel); }
	}

	/**
	 * @return BOX容量
	 */
	public uint boxCapacity {
		get { return playerSpec.boxCapacity; }
	}
	
	public bool isFullItemsInBag {
		// Counts as full once the total reaches capacity, not only when it exceeds it.
		get { return _itemsInBag.totalCount >= bagCapacity; }
	}

	public bool isFullItemsInBox {
		get { return _itemsInBox.totalCount >= boxCapacity; }
	}

	//========================================
	// ステータス・所持アイテム
	//========================================
	public ItemContainer itemsInBag {
		get { return _itemsInBag; }
	}

	public IEnumerable<ItemLocalData> identifiedItemsInBag {
		get { return _itemsInBag.identifiedItems; }
	}
	
	public IEnumerable<UnidentifiedItemLocalData> unidentifiedItemsInBag {
		get { return _itemsInBag.unidentifiedItems; }
	}

	public ItemContainer itemsInBox {
		get { return _itemsInBox; }
	}

	public IEnumerable<ItemLocalData> identifiedItemsInBox {
		get { return _itemsInBox.identifiedItems; }
	}

	public IEnumerable<UnidentifiedItemLocalData> unidentifiedItemsInBox {
		get { return _itemsInBox.unidentifiedItems; }
	}

	//========================================
	// ステータス・クエスト
	//========================================
	public StringHashSet completedQuests {
		get { return _completedQuests; }
	}

	public uint[] completedQuestCounts {
		get { return _completedQuestCounts; }
	}

	public StringHashSet productGroups {
		get { return _productGroups; }
	}
	
	public StringHashSet newProductGroups {
		get { return _newProductGroups; }
	}

	//========================================
	// ステータス・チュートリアル
	//========================================
	public StringHashSet completedTutorials {
		get { return _completedTutorials; }
	}

	//========================================
	// ステータス・アプリ内課金
	//========================================
	public StringHashSet productKeys {
		get { return _productKeys; }
	}

	//========================================
	// ステータス・その他
	//========================================
	protected PlayerSpecMasterData playerSpec {
		get { return SingletonGameObject<DataManager>.instance.playerSpec; }
	}

	protected PlayerGradeData playerGrade {
		get { return SingletonGameObject<DataManager>.instance.playerGrade; }
	}

	//========================================
	// メソッド
	//========================================

	/**
	 * 値のセッター
	 */
	public void setMoney(ulong money) {
		this.money = money;
	}
	
	/**
	 * 値の加算
	 */
	public void addMoney(ulong money) {
		// Compares the amount with the remaining headroom instead of adding first, so the ulong
		// sum never wraps. For example, with threshold 1000, balance 900 and an amount of 200, the
		// headroom is 100; since 200 is not below 100, the balance becomes exactly 1000.
		if (this.isMaxMoney) {
			_money = MONEY_THRESHOLD; return;
		}

		ulong baseMoney = MONEY_THRESHOLD - _money;
		if (money < baseMoney) {
			_money += money;
		} else {
			_money = MONEY_THRESHOLD;
		}
	}
	
	/**
	 * 値の減算
	 */
	public void subtractMoney(ulong money) {
		// The balance never goes below zero; subtracting exactly the balance also lands on 0
		// through the else branch.
		if (money < _money) {
			_money -= money;
		} else {
			_money = 0;
		}
	}
	
	//========================================
	// ステータス・経験値
	//========================================

	/**
	 * @return レベルが進行する処理を行っていたら、 true を返します
	 */
	public bool processExp() {
		// Levels up as many times as the stored exp allows. For example, at level 3 with exp 250,
		// where level 4 needs 100 and level 5 needs 200: the first pass gives level 4 with exp
		// 150, then 150 < 200 stops the loop, and the method returns true.
		uint beforeLevel = _level;
		for (;;) {
			uint requiredExp = requiredExpToNextLevel;
			if (0 >= requiredExp || _exp < requiredExp) {// 最大レベルか、 次のレベルに行くための経験値を持っていなければ中断
				break;
			}

			// 次のレベルに進めるだけの経験値を持っていれば、 レベルを進めて経験値の不足分を引いて再計算
			++_level;
			_exp -= requiredExp;
		}

		// もし最大レベルに達していたら、 経験値を 0 にしておく
		if (isMaxLevel) {
			_exp = 0;
		}

		return !(beforeLevel == _level);
	}

	//========================================
	// ステータス・所持アイテム
	//========================================

	/**
	 * @return バッグに入るか（容量オーバーしていないか）
	 */
	public bool canBringItemInBagByCapacity(ItemData data) {
		return (this.canBringItemInBagByCapacity(data.count));
	}

	/**
	 * @return バッグに入るか（容量オーバーしていないか）
	 */
	public bool canBringItemInBagByCapacity(uint count) {
		// An exact fill is allowed. With 8 items in the bag and capacity 10, a count of 2 gives
		// true and a count of 3 gives false.
		return (_itemsInBag.totalCount + count <= this.bagCapacity);
	}

	/**
	 * @return BOXに入るか（キャパオーバーしていないか）
	 */
	public bool canBringItemInBoxByCapacity(ItemData data) {
		return (this.canBringItemInBoxByCapacity(data.count));
	}

	/**
	 * @return BOXに入るか（キャパオーバーしていないか）
	 */
	public bool canBringItemInBoxByCapacity(uint count) {
		return (_itemsInBox.totalCount + count <= this.boxCapacity);
	}

	/**
	 * @return コストオーバーしていないか
	 */
	public bool canBringItemInBagByCost(uint cost) {
		// The cost limit is maxCost, which depends on the current level.
		return (_itemsInBag.totalCost + cost <= maxCost);
	}

	/**
	 * アイテム類にかかる総コストが上限を超えていないかチェックする
	 *
	 */
	public List<ItemManagementErrorType> canBringItemsTo(IEnumerable<ItemData> items, ItemRepository repository) {
		// Sums counts (and, for the bag, costs) of all non-Special items, then checks the totals
		// once against the chosen repository. The per-item same-item check stops after its first
		// failure. Errors are added in the fixed order CostOver, CapacityOver, SameItemCountOver;
		// an empty list means everything fits.
		var errors = new List<ItemManagementErrorType>();
		bool isCostOver = false;
		bool isCapacityOver = false;
		bool isSameItemCountOver = false;
		uint capacityTotalCount = 0;
		uint boxTotalCount = 0;
		uint costTotalCount = 0;
		foreach (var itemData in items) {
			// Special items are left out of cost, capacity and same-item checks.
			if (ItemCategory.Special == itemData.category) {
				continue;
			}
			
			if (ItemRepository.Bag == repository) {
				costTotalCount     += itemData.totalCost;
				capacityTotalCount += itemData.count;
			} else {
				boxTotalCount      += itemData.count;
			}

			//何度も計処理を行わないようにフラグで制御
			if (!isSameItemCountOver) {
				if (ItemRepository.Bag == repository) {
	                if (!itemsInBag.canBringSameItemByCount(itemData)) {
	                    isSameItemCountOver = true;
	                }
				} else {
	                if (!itemsInBox.canBringSameItemByCount(itemData)) {
	                    isSameItemCountOver = true;
	                }
				}
			}
		}
		
		// Cost is checked only for the bag, and only when at least one counted item is going
		// there.
		if (ItemRepository.Bag == repository && capacityTotalCount > 0 && !canBringItemInBagByCost(costTotalCount)) {
			isCostOver = true;
		}

		if (ItemRepository.Bag == repository) {
			
			if (capacityTotalCount > 0 && !canBringItemInBagByCapacity(capacityTotalCount)) {
				isCapacityOver = true;
			}
		} else {
			if (boxTotalCount > 0 && !canBringItemInBoxByCapacity(boxTotalCount)) {
				isCapacityOver = true;
			}
		}

		if (isCostOver) {
			errors.Add(ItemManagementErrorType.CostOver);
		}
		if (isCapacityOver) {
			errors.Add(ItemManagementErrorType.CapacityOver);
		}
		if (isSameItemCountOver) {
			errors.Add(ItemManagementErrorType.SameItemCountOver);
		}

		return errors;
	}

	/// <summary>
	/// Only BagCapacity items are handled. The level rises only when the item's level is higher,
	/// clamped to MAX_BAG_CAPACITY_LEVEL. The method returns true even when nothing changed
	/// (current 2, item level 1 gives true with the level still 2). Every other type returns false.
	/// </summary>
	public bool addSpecialItem(ItemMasterData data) {
		var type = data.type;
		switch (type) {
		case ItemType.BagCapacity:
			if (data.level > _bagCapacityLevel) {
				_bagCapacityLevel = MathUtil.clamp(data.level, 0, MAX_BAG_CAPACITY_LEVEL);
			}
			return true;

		default :
			return false;
		}
	}

	//========================================
	// ステータス・クエスト
	//========================================

	/**
	 * プロダクトフェーズ判定
	 */
	public bool isAvailableProducts(string group) {
		// A null or empty group is always available. Otherwise the group is available if already
		// unlocked, or if its master entry has no quest key. A group unknown to the master data is
		// unavailable.
		if (string.IsNullOrEmpty(group)) {
			return true;
		}

		if (productGroups.Contains(group)) {
			return true;
		}

		var groups = SingletonGameObject<DataManager>.instance.productGroups;
		ProductGroupMasterData idol = null;
		return (groups.TryGetValue(group, out idol) && string.IsNullOrEmpty(idol.questKey));
	}

	public bool checkNewProducts() {
		var dictionary = SingletonGameObject<DataManager>.instance.productGroups;
		bool isValid = false;

		// Unlocks each quest-gated group whose quest is completed and which is not yet unlocked,
		// and also marks it new. Returns true if at least one group was added. Groups without a
		// quest key are never added here; isAvailableProducts already treats them as open.
		foreach (var group in dictionary.Values) {
			if (string.IsNullOrEmpty(group.questKey)) {// クエストキーが存在しないアイドルの場合、 スルー
				continue;
			}

			if (!productGroups.Contains(group.key) && completedQuests.Contains(group.questKey)) {// アイドルのグループが無い、 かつクエスト完了済みの場合
				productGroups.Add(group.key);// 追加
				newProductGroups.Add(group.key);
				isValid = true;
			}
		}

		return isValid;
	}
	
	/**
	 * @return 現在有効な VideoAds 報酬データ
	 */
	public VideoAdsRewardMasterData getCurrentVideoAdsReward() {
		VideoAdsRewardMasterData defaultData = null;
		var videoAdsRewards = SingletonGameObject<DataManager>.instance.videoAdsRewards;
		
		// Walks the list in master order and lets later matches overwrite earlier ones. The result
		// is the last entry with no quest key or with a completed quest, or null if none match.
		// For example, with [A no key, B needs q1, C needs q2] and only q1 done, B is returned.
		foreach (var data in videoAdsRewards) {
			if (string.IsNullOrEmpty(data.questKey)) {
				defaultData = data;
				continue;
			}
			
			if (completedQuests.Contains(data.questKey)) {
				defaultData = data;
			}
		}
		
		return defaultData;
	}
	
	/**
	 * @return 現在有効なストーリー進行データ
	 */
	public StoryProgressMasterData getCurrentStoryProgress() {
		StoryProgressMasterData progress = null;
		var progresses = SingletonGameObject<DataManager>.instance.storyProgresses;
		
		foreach (var data in progresses) {
			// Same rule as getCurrentVideoAdsReward: the last entry with no quest key or a
			// completed quest wins, and null is returned when none qualify.
			if (string.IsNullOrEmpty(data.questKey) || _completedQuests.Contains(data.questKey)) {
				progress = data;
			}
		}
		
		return progress;
	}

	public void completeTutorial(TutorialFlag flag) {
		// Invalid is never stored, and isCompletedTutorial always reports false for it.
		if (TutorialFlag.Invalid == flag) {
			return;
		}
		_completedTutorials.Add(flag.ToString());
	}
	
	public void cancelTutorial(TutorialFlag flag) {
		_completedTutorials.Remove(flag.ToString());
	}
	
	public bool isCompletedTutorial(TutorialFlag flag) {
		if (TutorialFlag.Invalid == flag) {
			return false;
		}

		return _completedTutorials.Contains(flag.ToString());
	}

	//========================================
	// シリアライズ
	//========================================
	public void OnBeforeSerialize() {
	}

	/// <summary>
	/// Unity calls this after deserializing. It reads master data from the DataManager singleton,
	/// so that instance must be loaded by then.
	/// </summary>
	public void OnAfterDeserialize() {
		// クエスト達成数が攻略ランクの数より少ない場合は初期化
		var temp = new uint[COMPLETED_QUEST_RANK_COUNT].fill(0u);
		for (int i = 0; i < _completedQuestCounts.Length; ++i) {
			if (i >= temp.Length) {// 保存した値がランクの数より多い場合は破棄
				break;
			}

			temp[i] = _completedQuestCounts[i];
		}
		// Saved counts are padded or truncated to the rank count. For example, [3,1] becomes
		// [3,1,0,0,0], and a saved array of 7 keeps only its first 5 values.
		_completedQuestCounts = temp;

		//存在しないクエストが保存されている場合はここで取り除く
		{
			var quests = SingletonGameObject<DataManager>.instance.quests;
			// RemoveWhere returns how many keys were dropped, and any nonzero count is reported
			// through DebugUtil.assert.
			int result = _completedQuests.set.RemoveWhere(key => !quests.ContainsKey(key));
			DebugUtil.assert(0 == result, string.Format("[セーブデータ読み込み] 存在しないクエストを無視しました（{0}個）", result));
		}
		//存在しないアイドルが保存されている場合はここで取り除く
		{
			var groups = SingletonGameObject<DataManager>.instance.productGroups;
			int result = _productGroups.set.RemoveWhere(key => !groups.ContainsKey(key));
			DebugUtil.assert(0 == result, string.Format("[セーブデータ読み込み] 存在しない商品グループを無視しました（{0}個）", result));
		}
		//存在しないチュートリアルフラグが保存されている場合はここで取り除く
		{
			int result = _completedTutorials.set.RemoveWhere(key => TutorialFlag.Invalid == TutorialFlagUtil.parse(key));
			DebugUtil.assert(0 == result, string.Format("[セーブデータ読み込み] 存在しないチュートリアルフラグを無視しました（{0}個）", result));
		}
		//存在しないアプリ内課金プロダクトキーが保存されている場合はここで取り除く
		{
			int result = _productKeys.set.RemoveWhere(key => !IAPProducts.existsProductKey(key));
			DebugUtil.assert(0 == result, string.Format("[セーブデータ読み込み] 存在しない追加ダンジョン用プロダクトキーを無視しました（{0}個）", result));
		}

		// 古いセーブデータの名前を現在の言語の名前として移行
		if (!string.IsNullOrEmpty(_name)) {
			// Assigning through name stores the legacy value under the current language code.
			// Emptying _name stops the migration from running again on later loads.
			this.name = _name;
			this._name = string.Empty;
		}
	}
	//========================================
	// データ操作
	//========================================
	/**
	 * 更新処理
	 */
	public void refresh() {
		// Delegates to both containers, bag first, then box.
		_itemsInBag.refresh();
		_itemsInBox.refresh();
	}
	
	/**
	 * アイテム追加処理
	 */
	bool addItemToContainer(ItemContainer container, uint capacity, ItemMasterData item) {
		// Adds a single identified unit by key. It returns false for a null item or a full
		// container, and only the item count is checked, not cost.
		if (null == item) {
			return false;
		}
		if (container.totalCount >= capacity) {
			return false;
		}

		container.addIdentifiedItem(item.key, 1);
		return true;
	}
}
