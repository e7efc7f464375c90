/*
 * Serializable record of an unidentified item. It passes the key to the base class, stores a
 * timestamp, and always reports itself unidentified. Its sale price is the master's unidentified
 * price.
 */
using UnityEngine;

[System.Serializable]
public class UnidentifiedItemLocalData : AbstractItemLocalData {
	//========================================
	// フィールド
	//========================================
	[SerializeField]
	long _timestamp;
	
	//========================================
	// コンストラクタ
	//========================================
	public UnidentifiedItemLocalData(string key, long timestamp = 0) : base(key) {
		_timestamp = timestamp;
	}
	
	//========================================
	// プロパティ
	//========================================
	public override bool isIdentified {
		get { return false; }
	}

	public override uint salePrice {
		get { return master.unidentifiedSalePrice; }
	}

	public long timestamp {
		set { _timestamp = value; }
		get { return _timestamp; }
	}
	
	//========================================
	// メソッド
	//========================================
	
	/**
	 * @param other
	 * @return 同一なら 0、 this に対して other が古いなら正の値、 this に対して other が新しいなら負の値
	 */
	override public int CompareTo(AbstractItemLocalData other) {
		var item = other as UnidentifiedItemLocalData;
		if (null != item) {
			// Two unidentified items are ordered by timestamp. With this at 200 and other at 100
			// the result is positive, so older items sort first. Any other subtype defers to the
			// base comparison.
			return timestamp.CompareTo(item.timestamp);
		} else {
			return base.CompareTo(other);
		}
	}
}
