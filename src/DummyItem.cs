/*
 * Portable placeholder item built without master data; only its name is replaced after
 * construction.
 */
using UnityEngine;

/// <summary>
/// ダミーアイテム.
/// 非表示アイテムスロットに埋めたりしておく.
/// </summary>
public class DummyItem : AbstractPortableItem {

	public DummyItem() : base(null) {
		master.name = "ダミー";
	}

	public override ItemType type {
		get {
			return ItemType.Dummy;
		}
	}
}
