/*
 * Sets the sprite for an item: unidentified items get the serialized placeholder sprite, and other
 * items and raw keys are looked up in the item sprite reference table.
 */
using UnityEngine;

public class DungeonItem : AbstractCharacter
{
	[SerializeField]
	Sprite _unidentifiedSprite;

	public void setup(AbstractItem item)
	{
		this.sprite = this.getSprite(item);
	}

	public void setup(string spriteKey)
	{
		this.sprite = this.getSprite(spriteKey);
	}
	
	protected override void Awake()
	{
		base.Awake();

		DebugUtil.assert( this._unidentifiedSprite != null, "_unidentifiedSprite is null.");
	}
	
	private Sprite getSprite(AbstractItem item)
	{
		if (item.category == ItemCategory.Unidentified)
		{
			return this._unidentifiedSprite;
		}

		return getSprite(item.master.sprite);
	}

	private Sprite getSprite(string spriteKey)
	{
		// An empty key, or a key missing from the table, gives a null sprite.
		if (string.IsNullOrEmpty(spriteKey))
		{
			return null;
		}

		var path = ResourcePath.getPath(ResourcePath.Reference.ItemSpriteReference);
		var spriteReference = SingletonGameObject<ResourceManager>.instance.load<SpriteReferenceTable>(path, true);
		Sprite sprite = null;
		if( spriteReference.TryGetValue(spriteKey, out sprite))
		{
			return sprite;
		}
		return null;
	}
}
