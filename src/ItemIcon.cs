/*
 * Shows an item as a background chosen by where it is kept and a main sprite looked up for the
 * item. setup stores the item and location and redraws at once, and refresh does nothing until an
 * item is set. Unidentified items use a fixed sprite; any other item's master sprite key is looked
 * up in a SpriteReferenceTable loaded through the ResourceManager, and the main Image is hidden
 * when the key is not found.
 */
using UnityEngine;
using UnityEngine.UI;


// 防具と武器の共通アイコン.
public class ItemIcon : MonoBehaviour
{
	[System.Serializable]
	public class Constructor : UIConstructor<ItemIcon>{}

	//================================================================
	// ユーザ公開フィールド.
	//================================================================
	// アイテムデータ.
	public ItemData item { get { return _item; } }

	// コンテンツ.
	public ItemMasterData content { get { return _item.master; } }

	// どこに所有しているか.
	public ItemRepository repository { get { return _repository; } }


	//================================================================
	// ユーザ公開メソッド.
	//================================================================
	// 設定する.
	public void setup(ItemData item, ItemRepository repository = ItemRepository.Unassigned)
	{
		_item = item;
		// Calling setup without a location stores Unassigned, which draws the default background.
		_repository = repository;

		// 表示更新.
		refresh();
	}


	//================================================================
	// ユーザ非公開フィールド.
	//================================================================
	[SerializeField] private Image _background; // 背景.
	[SerializeField] private Image _main;       // 主画像.

	// 自動設定用データ.
	[SerializeField] private Sprite _unidentifiedSprite;

	// 背景用のスプライト.
	[SerializeField] private Sprite _backgroundDefault;  // 初期値.
	[SerializeField] private Sprite _backgroundInBag;    // バッグの中.
	[SerializeField] private Sprite _backgroundInBox;    // 倉庫の中.

	// 表示対象.
	ItemData _item;

	// どこに所有しているか.
	ItemRepository _repository = ItemRepository.Bag;


	//================================================================
	// コールバック.
	//================================================================
	// 起動直後（Awake直後）.
	void Awake()
	{
		DebugUtil.assert(_background != null, "_background is null.");
		DebugUtil.assert(_main != null, "_main is null.");

		DebugUtil.assert(_unidentifiedSprite != null , "_unidentifiedSprite is null.");

		DebugUtil.assert(_backgroundDefault != null, "_backgroundDefault is null.");
		DebugUtil.assert(_backgroundInBag != null, "_backgroundInBag is null.");
		DebugUtil.assert(_backgroundInBox != null, "_backgroundInBox is null.");
	}


	//================================================================
	// ユーザ非公開関数.
	//================================================================
	//--------------------------------
	// 所有場所によって表示を切り替えながら更新.
	void refresh()
	{
		if (_item == null)
		{
			// With no item the previous sprites stay as they were.
			return;
		}

		// 背景.
		switch (_repository)
		{
			// バッグに格納して登録されているとき.
			case ItemRepository.Bag:
				_background.sprite = _backgroundInBag;
				break;

			// 倉庫に所有しているとき.
			case ItemRepository.ItemBox:
				_background.sprite = _backgroundInBox;
				break;

			// Any location other than Bag or ItemBox, Unassigned included, gets the default
			// background.
			default:
				_background.sprite = _backgroundDefault;
				break;
		}

		var sprite = getSprite();
		// The main Image is shown only when a sprite was found; a null sprite is still assigned,
		// so the old one does not remain.
		_main.gameObject.SetActive(sprite != null);
		_main.sprite = sprite;
	}

	Sprite getSprite()
	{
		// 未鑑定アイテム.
		if (_item.category == ItemCategory.Unidentified)
		{
			return _unidentifiedSprite;
		}

		// 未鑑定ではないアイテム.
		var path = ResourcePath.getPath(ResourcePath.Reference.ItemSpriteReference);
		var table = SingletonGameObject<ResourceManager>.instance.load<SpriteReferenceTable>(path, true);

		Sprite sprite = null;
		// TryGetValue leaves sprite null on a miss, so an unknown key returns null and refresh
		// hides the main Image.
		if (table.TryGetValue(content.sprite, out sprite))
		{
			return sprite;
		}

		return null;
	}
}
