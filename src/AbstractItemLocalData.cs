using UnityEngine;
using System;

/// <summary>
/// Saved form of an owned item: only its master key is serialized, and the master is looked up
/// from it.
/// </summary>
[Serializable]
public abstract class AbstractItemLocalData : IComparable<AbstractItemLocalData> {
	//========================================
	// フィールド
	//========================================
	[SerializeField]
	string _key = string.Empty;

	//========================================
	// コンストラクタ
	//========================================
	public AbstractItemLocalData(string key) {
		_key = key;
	}

	//========================================
	// プロパティ
	//========================================
	public string key {
		get { return _key; }
	}

	public virtual ItemMasterData master {
		get { return ItemFactory.getMasterData(_key); }
	}

	public abstract bool isIdentified { get; }

	public virtual ItemData itemData {
		get { return new ItemData(this.master, this.isIdentified); }
	}

	public ItemCategory category {
		// An unidentified item shows under the Unidentified category, whatever its content is.
		get { return this.isIdentified ? this.master.category : ItemCategory.Unidentified; }
	}

	public uint cost {
		get { return this.master.cost; }
	}

	public virtual uint salePrice {
		get { return this.master.salePrice; }
	}

	//========================================
	// メソッド
	//========================================

	/**
	 * @return 識別済みが先、同じ種類ならアイテム ID 順
	 */
	public virtual int CompareTo(AbstractItemLocalData other) {
		if (this.isIdentified != other.isIdentified) {
			return this.isIdentified ? -1 : 1;
		}
		return this.master.id.CompareTo(other.master.id);
	}

	/**
	 * @return 所持数が無くなったか（未識別アイテムは1個きりなので、減らせば無くなる）
	 */
	public static bool isRunOut(AbstractItemLocalData data) {
		var item = data as ItemLocalData;
		if (null != item) {
			return item.count == 0;
		}
		return true;
	}
}
