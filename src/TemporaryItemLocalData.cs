/*
 * Unserialized item wrapper that holds a master record directly and always reports itself
 * identified. Its master override returns that record in place of the base lookup by key.
 */
using UnityEngine;

public class TemporaryItemLocalData : AbstractItemLocalData {
	//========================================
	// フィールド
	//========================================
	ItemMasterData _master;
	
	//========================================
	// コンストラクタ
	//========================================
	public TemporaryItemLocalData(ItemMasterData master) : base(master.key) {
		_master = master;
	}

	//========================================
	// プロパティ
	//========================================
	public override ItemMasterData master {
		get { return _master; }
	}

	public override bool isIdentified {
		get { return true; }
	}
}
