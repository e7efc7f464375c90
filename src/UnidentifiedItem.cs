/*
 * Item whose real master data is hidden. The constructor copies level, cost and prices from the
 * content, uses the unidentified sale price as the sale price, and swaps in localized generic
 * name, summary and description while keeping the real sprite.
 */
using UnityEngine;

public class UnidentifiedItem : AbstractPortableItem {
	private ItemMasterData _content;

	public UnidentifiedItem( ItemMasterData content ) : base( null ) {
		this._content = content;
		this.master.level = content.level;
		this.master.cost = content.cost;
		this.master.identificationPrice = content.identificationPrice;
		this.master.salePrice = this.master.unidentifiedSalePrice = content.unidentifiedSalePrice;

		LocaleData locale = DataManager.instance.locale;
		this.master.name = locale.system.getTextOrEmpty( "unidentified_item" );
		this.master.summary = locale.system.getTextOrEmpty( "unidentified_item_summary" );
		this.master.description = locale.system.getTextOrEmpty( "unidentified_item_description" );

		this.master.sprite = content.sprite;
	}

	public override ItemType type {
		get{ return ItemType.Unidentified; }
	}

	public override bool throwable {
		get{ return true; }
	}

	public ItemMasterData content {
		get{ return this._content; }
		set{ this._content = value; }
	}

	/// <summary>
	/// Using it is a fixed non-elemental throw of power 10, scaled by the player's modifyPower,
	/// with the default attack effect when the master names none.
	/// </summary>
	public override ITask createTaskOnUse() {
		TaskQueue tasks = new TaskQueue();
		uint power = 10;
		ElementType element = ElementType.None;
		tasks.add(()=>{
			uint modifiedPower = this.player.modifyPower( power );
			ResourcePath.Effect? effect = this.master.effect;
			if( effect == null ) {
				effect = EffectTypeUtil.getDefaultAttackEffect( element );
			}
			tasks.add( this.enemy.createAttackedTask( effect, modifiedPower, element ) );
		});
		return tasks;
	}
}
