/*
 * Shows one item's cell, description and orb rows. setup builds the cell from the master data if
 * the item is identified, or from placeholder unidentified data if not. It then uses ItemFactory
 * to create the item for its description and rebuilds both orb rows. Unidentified items show no
 * orbs.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// アイテム詳細ダイアログ.
/// </summary>
public class ItemDetailDialog : AbstractCommonSimpleDialog {
	//=========================================================================
	// 変数
	//=========================================================================
	/// <summary>
	/// アイテムセル.
	/// </summary>
	[SerializeField]
	private CommonItemCell _itemCell = null;
	
	/// <summary>
	/// 必要オーブのルートトランスフォーム.
	/// </summary>
	[SerializeField]
	private Transform _neededOrbsRoot = null;

	/// <summary>
	/// オーブのルートトランスフォーム.
	/// </summary>
	[SerializeField]
	private Transform _orbsRoot = null;
	
	/// <summary>
	/// オーブプレハブ.
	/// </summary>
	[SerializeField]
	private OrbIcon _orbPrefab = null;

	/// <summary>
	/// 説明文字.
	/// </summary>
	[SerializeField]
	private Text _descriptionText = null;

	/// <summary>
	/// アイテムデータ.
	/// </summary>
	private ItemData _itemData;
	
	//=========================================================================
	// public
	//=========================================================================
	/// <summary>
	/// セットアップ.
	/// </summary>
	public void setup(ItemData itemData) {
		this._itemData = itemData;
		if(this._itemData.isIdentified){
			this._itemCell.setup(new CommonItemCellData(this._itemData.master));
		}else{
			// An unidentified item is shown through UnidentifiedItemLocalData built from the
			// master key and 0, with ItemRepository.Unassigned, instead of its real master cell
			// data.
			var unidentifiedItemData = new UnidentifiedItemLocalData(this._itemData.master.key , 0);
			this._itemCell.setup(new CommonItemCellData(unidentifiedItemData,ItemRepository.Unassigned));
		}
		var item = ItemFactory.createItem(this._itemData);
		this._descriptionText.text = item.description;

		// Orbs are rebuilt only after _itemData is assigned, because updateOrbs reads it.
		this.updateOrbs();
	}
	
	//=========================================================================
	// Unity
	//=========================================================================
	/// <summary>
	/// 初期化.
	/// </summary>
	protected override void Awake() {
		base.Awake();
		DebugUtil.assert(this._itemCell != null, "_itemCell is null.");
		DebugUtil.assert(this._neededOrbsRoot != null, "_neededOrbsRoot is null.");
		DebugUtil.assert(this._orbsRoot != null, "_orbsRoot is null.");
		DebugUtil.assert(this._orbPrefab != null, "_orbPrefab is null.");
		DebugUtil.assert(this._descriptionText != null, "_descriptionText is null.");
	}
	
	/// <summary>
	/// 初期化.
	/// </summary>
	protected override void Start () {
		base.Start();
		this.frame.title.text = this.locale.information.getTextOrEmpty("item_detail_title");
	}

	//=========================================================================
	// private
	//=========================================================================
	/// <summary>
	/// オーブ更新
	/// </summary>
	private void updateOrbs(){
		// Both rows are emptied first, so repeated setup calls do not stack icons. An unidentified
		// item is left with both rows empty.
		this._neededOrbsRoot.destroyChildren();
		this._orbsRoot.destroyChildren();

		if(!this._itemData.isIdentified) {
			return;
		}

		// Enum.GetValues walks every declared ElementType, and None is skipped.
		foreach (ElementType type in System.Enum.GetValues(typeof(ElementType))) {
			if (type == ElementType.None) {
				continue;
			}
			// neededOrbs is indexed by the enum's integer value. If the entry for a type holds 2,
			// two icons of that type are added to the needed row.
			var neededOrbCount = this._itemData.master.neededOrbs[(int)type];
			for (int i = 0; i < neededOrbCount; i++) {
				var neededOrb = Instantiate(this._orbPrefab);
				neededOrb.transform.SetParent(this._neededOrbsRoot, false);
				neededOrb.type = type;
				
			}
		}

		// Unlike the needed row, this makes one icon per entry in orbs, skipping None entries.
		foreach (var type in this._itemData.master.orbs) {
			// None entries in orbs are skipped, so they produce no icon.
			if (type == ElementType.None) {
				continue;
			}
			// オーブアイコン作成
			var worldOrb = Instantiate(this._orbPrefab);
			worldOrb.transform.SetParent(this._orbsRoot, false);
			worldOrb.type = type;
		}
	}
}
