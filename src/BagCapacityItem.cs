/*
 * Temporary special item whose capacity is the player spec's bag capacity for the item's level.
 */
using UnityEngine;

public class BagCapacityItem : AbstractTemporaryItem {

	public BagCapacityItem(ItemMasterData data) : base(data) {}

	public override ItemType type {
		get {
			return ItemType.BagCapacity;
		}
	}

	public uint capacity {
		get {
			return SingletonGameObject<DataManager>.instance.playerSpec.getBagCapacity(level);
		}
	}

	/// <summary>
	/// Adds "capacity" so templates can show it beside the base keys.
	/// </summary>
	protected override void refreshFormatArgs (System.Collections.Generic.Dictionary<string, object> args) {
		base.refreshFormatArgs(args);
		args["capacity"] = capacity;
	}
}
