/*
 * Holds the data and shared behavior behind item kinds: an ItemMasterData record supplies names,
 * numbers, prices and orb requirements, and virtual properties let subclasses set the type and
 * flags. The constructor works out the non-None orb list and the needs-orbs flag once. Summary and
 * description come from filling the master's templates with the refreshFormatArgs values, and the
 * summary is cached on first read. Battle helpers reach the current DungeonScene for its player
 * and enemy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

public abstract class AbstractItem {

	private ItemMasterData _master;
	private string _summary = null;
	private bool _hasNeededOrbs = false;
	private ElementType[] _orbs = new ElementType[]{};

	/// <summary>
	/// With null data, the fresh record is named after the runtime class, and its description
	/// copies that name.
	/// </summary>
	public AbstractItem(ItemMasterData data = null) {
		if (data != null) {
			_master = data;
		} else {
			_master = new ItemMasterData();
			_master.name = this.GetType().Name;
			_master.description = name;
		}
		_orbs = getOrbs(_master.orbs);
		// Example: neededOrbs {0, 0, 2} sets the flag at the third entry; an empty or all-zero
		// array leaves it false.
		foreach (uint value in _master.neededOrbs) {
			if (value > 0) {
				_hasNeededOrbs = true;
				break;
			}
		}
	}

	/// <summary>
	/// Assigning a new record does not rerun the orb and flag work or clear the cached summary.
	/// </summary>
	public ItemMasterData master {
		get {
			return _master;
		}
		set {
			_master = value;
		}
	}

	/// <summary>
	/// Types left at Invalid fall to getCategory's default branch and give ItemCategory.Invalid.
	/// </summary>
	public ItemCategory category {
		get {
			return type.getCategory();
		}
	}

	public virtual ItemType type {
		get {
			// Abstractではない具象クラスでは必ず上書きされます.
			return ItemType.Invalid;
		}
	}

	public virtual bool temporary {
		get {
			// Abstractではない具象クラスでは必要に応じて上書きします.
			return false;
		}
	}

	public virtual bool portable {
		get {
			// Abstractではない具象クラスでは必要に応じて上書きします.
			return false;
		}
	}

	public virtual bool salable {
		get {
			// Abstractではない具象クラスでは必要に応じて上書きします.
			return true;
		}
	}

	public virtual bool throwable {
		get {
			// Abstractではない具象クラスでは必要に応じて上書きします.
			return false;
		}
	}

	public virtual bool drinkable {
		get {
			// Abstractではない具象クラスでは必要に応じて上書きします.
			return false;
		}
	}

	public string name {
		get {
			return _master.name;
		}
	}

	public string summary {
		get {
			// 初回は後読み.
			if (_summary == null) {
				// Later reads reuse this text until refreshSummary runs again.
				refreshSummary();
			}
			return _summary;
		}
	}

	public string summaryFormat {
		get {
			return _master.summary;
		}
	}

	public string description {
		get {
			return formatDescription(descriptionFormat);
		}
	}

	public string descriptionFormat {
		get {
			return _master.description;
		}
	}

	public uint level {
		get {
			return _master.level;
		}
	}

	public uint cost {
		get {
			return _master.cost;
		}
	}

	public uint count {
		get {
			return _master.count;
		}
	}

	public uint value1 {
		get {
			return _master.value1;
		}
	}

	public uint value2 {
		get {
			return _master.value2;
		}
	}

	public uint value3 {
		get {
			return _master.value3;
		}
	}

	public StatusEffectType additionalEffectTrigger {
		get {
			return _master.additionalEffectTrigger;
		}
	}

	public ElementType[] orbs {
		get {
			return _orbs;
		}
	}

	public uint[] neededOrbs {
		get {
			return master.neededOrbs;
		}
	}

	public bool hasNeededOrbs {
		get {
			return _hasNeededOrbs;
		}
	}

	public bool available {
		get {
			// 必要オーブがない場合は常に使用可能.
			if (!hasNeededOrbs) {
				return true;
			}
			// 背景がないときは使えない.
			if (scene == null) {
				return false;
			}
			// 必要オーブがある場合はその達成計算.
			return player.orbs.contains(neededOrbs);
		}
	}

	public uint salePrice {
		get {
			return _master.salePrice;
		}
	}

	public uint identificationPrice {
		get {
			return _master.identificationPrice;
		}
	}

	public uint unidentifiedSalePrice {
		get {
			return _master.unidentifiedSalePrice;
		}
	}

	/// <summary>
	/// Null when the current scene is not a DungeonScene, which makes available return false.
	/// </summary>
	protected DungeonScene scene {
		get {
			return SingletonGameObject<GameSceneManager>.instance.currentScene as DungeonScene;
		}
	}

	protected PlayerBattleCharacter player {
		get {
			return scene.playerBattleCharacter;
		}
	}

	protected EnemyBattleCharacter enemy {
		get {
			return scene.enemyBattleCharacter;
		}
	}

	public virtual uint correctValueByTrigger(uint value, uint correction) {
		return correctValueByTrigger(value, correction, additionalEffectTrigger);
	}

	public virtual uint correctValueByTrigger(uint value, uint correction, StatusEffectType trigger) {
		// Only when the enemy currently carries the trigger effect is the value passed to
		// MathUtil.multiplyByPercentage with the correction; otherwise it is returned unchanged.
		if (enemy.hasStatusEffect(trigger)) {
			return MathUtil.multiplyByPercentage(value, correction);
		}
		return value;
	}

	public virtual ITask createTaskOnUse() {
		return null;
	}

	public virtual ITask createTaskOnRunOut() {
		return null;
	}

	/// <summary>
	/// Overrides call this base first and then add keys, as BagCapacityItem adds "capacity".
	/// </summary>
	protected virtual void refreshFormatArgs(Dictionary<string, object> args) {
		args["name"] = name;
		args["level"] = level;
		args["cost"] = cost;
		args["count"] = count;
		// Example: count 3 gives 2, and count 0 gives 0 instead of wrapping the unsigned
		// subtraction.
		args["count-1"] = (count <= 0) ? 0 : count - 1;
		args["value1"] = value1;
		args["value2"] = value2;
		args["value3"] = value3;
		args["type"] = type.ToString();
		args["category"] = category.ToString();
		args["element"] = ElementTypeExtension.getName(_master.element);
	}

	protected void refreshSummary() {
		_summary = formatDescription(summaryFormat);
	}

	protected string formatDescription(string format) {
		var dict = new Dictionary<string, object>();
		refreshFormatArgs(dict);
		// Replaces the two characters backslash and n left in the stored text with a real line
		// break.
		return format.formatByName(dict).Replace("\\n", "\n");
	}

	private ElementType[] getOrbs(IEnumerable<ElementType> source) {
		var list = new List<ElementType>();
		foreach(var value in source) {
			if (value != ElementType.None) {
				list.Add(value);
			}
		}
		return list.ToArray();
	}
}
