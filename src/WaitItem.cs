/*
 * Temporary item for the wait action that writes a fixed name, description and the Wait type into
 * its master data.
 */
using UnityEngine;

public class WaitItem : AbstractTemporaryItem {
	public WaitItem() : base( null ) {
		this.master.name = "待機";
		this.master.description = "何もせず行動カウントを進める";
		this.master.type = this.type;
	}

	public override ItemType type {
		get{ return ItemType.Wait; }
	}
}
