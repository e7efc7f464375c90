/*
 * Serializable record of an identified item stack. It passes the key to the base class, stores a
 * count, and always reports itself identified. itemData builds a new ItemData from master, count
 * and isIdentified on every read.
 */
using UnityEngine;

[System.Serializable]
public class ItemLocalData : AbstractItemLocalData {
	//========================================
	// フィールド
	//========================================
	[SerializeField]
	uint _count;
	
	//========================================
	// コンストラクタ
	//========================================
	public ItemLocalData(string key, uint count = 1) : base(key) {
		_count = count;
	}
	
	//========================================
	// プロパティ
	//========================================
	public override ItemData itemData {
		get { return new ItemData(this.master, this.count, this.isIdentified); }
	}
	
	public override bool isIdentified {
		get { return true; }
	}

	public uint count {
		set { _count = value; }
		get { return _count; }
	}

	//========================================
	// メソッド
	//========================================

	/**
	 * @param other
	 * @return 同一なら 0、this に 対して other が小さい（アイテム ID）なら正の値、this に 対して other が大きな値なら負の値
	 */
	override public int CompareTo(AbstractItemLocalData other) {
		// Two ItemLocalData instances are ordered by master id; for example, id 3 compared with id
		// 5 gives a negative result. Any other subtype defers to the base comparison.
		var item = other as ItemLocalData;
		if (null != item) {
			return master.id.CompareTo(other.master.id);
		} else {
			return base.CompareTo(other);
		}
	}
}
