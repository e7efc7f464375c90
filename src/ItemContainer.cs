/*
 * Holds a player's items in two serialized lists: identified items stacked by key with a count,
 * and unidentified items kept one entry each. Adding an identified key merges into the first entry
 * found for it, and removals drop entries whose count reaches zero. refresh also drops entries
 * whose master no longer resolves, and it runs after every deserialization. Enumeration yields
 * identified entries before unidentified ones. totalCount and totalCost weigh each identified
 * entry by its count.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

//========================================
// ItemContainer
//========================================

/**
 * 所持アイテム配列（持ちかばん、収納BOX）
 */
[Serializable]
public class ItemContainer : IEnumerable<AbstractItemLocalData>, ISerializationCallbackReceiver {
	//========================================
	// 定数
	//========================================
	/// <summary>
	/// Most identified items of one key a container can hold.
	/// </summary>
	const uint SAME_ITEM_COUNT_THRESHOLD = Definitions.maxItemCount;

	//========================================
	// フィールド
	//========================================
	/// <summary>
	/// Identified items stack by key; unidentified items are kept one by one.
	/// </summary>
	[SerializeField]
	List<ItemLocalData> _identifiedItems = new List<ItemLocalData>();

	/// <summary>
	/// Each entry is one separate item, created with its own timestamp.
	/// </summary>
	[SerializeField]
	List<UnidentifiedItemLocalData> _unidentifiedItems = new List<UnidentifiedItemLocalData>();

	/// <summary>
	/// Delegates to the generic enumerator, so the order is the same.
	/// </summary>
	IEnumerator IEnumerable.GetEnumerator() {
		return GetEnumerator();
	}

	//========================================
	// プロパティ
	//========================================
	public IEnumerable<ItemLocalData> identifiedItems {
		get { return _identifiedItems; }
	}

	public IEnumerable<UnidentifiedItemLocalData> unidentifiedItems {
		get { return _unidentifiedItems; }
	}

	/**
	 * @return 未識別アイテム数
	 */
	public uint unidentifiedCount {
		// Each unidentified entry counts as one item.
		get { return (uint)_unidentifiedItems.Count; }
	}

	/**
	 * @return 所持数（識別済みは個数分、未識別は1個ずつ）
	 */
	public uint totalCount {
		get {
			// For example, 2 unidentified entries plus identified counts of 3 and 5 give 10.
			uint count = unidentifiedCount;
			foreach (var item in _identifiedItems) {
				count += item.count;
			}
			return count;
		}
	}

	/**
	 * @return 総コスト
	 */
	public uint totalCost {
		get {
			uint cost = 0;
			foreach (var item in _identifiedItems) {
				// An identified entry with cost 4 and count 3 adds 12; each unidentified entry
				// adds its cost once.
				cost += item.cost * item.count;
			}
			foreach (var item in _unidentifiedItems) {
				cost += item.cost;
			}
			return cost;
		}
	}

	//========================================
	// シリアライズ
	//========================================

	/**
	 * シリアライズの為の処理
	 */
	public void OnBeforeSerialize() {}

	/**
	 * Deserialize時の処理
	 */
	public void OnAfterDeserialize() {
		//存在しないアイテムが保存されている場合はここで取り除く
		int before = _identifiedItems.Count + _unidentifiedItems.Count;
		// The difference in list sizes is the number of saved entries that were dropped; the
		// assert reports it when any were.
		refresh();
		int result = before - (_identifiedItems.Count + _unidentifiedItems.Count);
		DebugUtil.assert(0 == result, string.Format("[セーブデータ読み込み] 存在しないアイテムを無視しました（{0}個）", result));
	}

	//========================================
	// データ操作
	//========================================

	/**
	 * 更新処理（存在しないアイテムと、個数0のアイテムを取り除く）
	 */
	public void refresh() {
		// Entries are removed if their master no longer resolves; identified ones are also removed
		// at count 0.
		_identifiedItems.RemoveAll((item) => null == item.master || 0 == item.count);
		_unidentifiedItems.RemoveAll((item) => null == item.master);
	}

	//========================================
	// アイテムの操作
	//========================================

	/**
	 * @return 識別済みアイテムの所持数
	 */
	public uint getIdentifiedItemCount(string key) {
		var item = findIdentifiedItem(key);
		// A key that is not held gives 0.
		return (null != item) ? item.count : 0;
	}

	/**
	 * 識別済みアイテムの追加
	 * @return 追加先のアイテム（マスターが無い場合は null）
	 */
	public ItemLocalData addIdentifiedItem(ItemMasterData master, uint count = 1) {
		// A null master changes nothing and returns null.
		if (null == master) {
			return null;
		}
		return addIdentifiedItem(master.key, count);
	}

	/**
	 * 識別済みアイテムの追加
	 * @return 追加先のアイテム（個数0で未所持なら null）
	 */
	public ItemLocalData addIdentifiedItem(string key, uint count) {
		var item = findIdentifiedItem(key);
		// A count of 0 adds no entry.
		if (0 == count) {
			// Returns the existing entry unchanged, or null if the key is not held.
			return item;
		}

		if (null != item) {
			// There is no check against SAME_ITEM_COUNT_THRESHOLD here; canBringSameItemByCount is
			// the separate check.
			item.count += count;
		} else {
			item = new ItemLocalData(key, count);
			_identifiedItems.Add(item);
		}
		return item;
	}

	/**
	 * 未識別アイテムの追加
	 */
	public UnidentifiedItemLocalData addNewUnidentifiedItem(ItemMasterData master) {
		// Stamped with the current time; master is dereferenced without a null check.
		var item = new UnidentifiedItemLocalData(master.key, TimeUtil.getNowTimestamp());
		_unidentifiedItems.Add(item);
		return item;
	}

	/**
	 * 識別済みアイテムの削除（個数が0になったら配列から外す）
	 * @return 実際に減らした個数
	 */
	public uint removeIdentifiedItem(string key, uint count) {
		var item = findIdentifiedItem(key);
		if (null == item) {
			return 0;
		}

		// The removal is clamped to what is held: holding 3 and removing 5 removes 3 and drops the
		// entry.
		uint removed = (count < item.count) ? count : item.count;
		item.count -= removed;
		if (0 == item.count) {
			_identifiedItems.Remove(item);
		}
		return removed;
	}

	/**
	 * 未識別アイテムの削除
	 */
	public bool removeUnidentifiedItem(UnidentifiedItemLocalData item) {
		// Removes the first entry equal to item, and returns false if none is held.
		return _unidentifiedItems.Remove(item);
	}

	/**
	 * アイテムを1個削除
	 */
	public bool removeItemOne(AbstractItemLocalData item) {
		var unidentified = item as UnidentifiedItemLocalData;
		if (null != unidentified) {
			return removeUnidentifiedItem(unidentified);
		}
		// An identified item is removed by its key, one unit from its stack.
		return (0 < removeIdentifiedItem(item.key, 1));
	}

	/**
	 * 識別済みアイテムを別の配列へ移動
	 * @return 移動先のアイテム
	 */
	public ItemLocalData moveIdentifiedItem(ItemContainer to, string key, uint count) {
		// Only the amount actually removed moves. Holding 2 and moving 5 gives the target 2;
		// holding none adds nothing and returns the target's existing entry or null.
		uint removed = removeIdentifiedItem(key, count);
		return to.addIdentifiedItem(key, removed);
	}

	/**
	 * 未識別アイテムを別の配列へ移動
	 * @return 移動したアイテム（所持していなければ null）
	 */
	public UnidentifiedItemLocalData moveUnidentifiedItem(ItemContainer to, UnidentifiedItemLocalData item) {
		// Nothing is added to the target unless the item was held here.
		if (!removeUnidentifiedItem(item)) {
			return null;
		}
		// The same object moves across, so it keeps its timestamp.
		to._unidentifiedItems.Add(item);
		return item;
	}

	/**
	 * @return 同一アイテムの所持数上限を超えずに持てるか（未識別アイテムは重ならないので常に持てる）
	 */
	public bool canBringSameItemByCount(ItemData data) {
		if (!data.isIdentified) {
			return true;
		}
		// With a limit of L, holding L−1 and bringing 1 passes, while bringing 2 fails.
		return (getIdentifiedItemCount(data.master.key) + data.count <= SAME_ITEM_COUNT_THRESHOLD);
	}

	/**
	 * 所持アイテムのイテレーター（識別済み、未識別の順）
	 */
	public IEnumerator<AbstractItemLocalData> GetEnumerator() {
		// The lists are read lazily, so changing either list during enumeration makes List's
		// enumerator throw.
		foreach (var item in _identifiedItems) {
			yield return item;
		}
		foreach (var item in _unidentifiedItems) {
			yield return item;
		}
	}

	ItemLocalData findIdentifiedItem(string key) {
		// A linear search that returns the first entry with this key, or null if there is none.
		return _identifiedItems.Find((item) => item.key == key);
	}
}
