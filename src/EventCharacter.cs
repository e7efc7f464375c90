/*
 * Sets up a character that appears in events from its type. setup looks up the type's master
 * record, uses the record's sprite key when none is passed, and resolves the key to a Sprite. A
 * Player with no key at all gets a sprite from the player sprite table, picked by bag capacity
 * level. Any other key is looked up in the character sprite reference table loaded through
 * ResourceManager, and a missing or empty key leaves the sprite null.
 */
using UnityEngine;

/// <summary>
/// イベントに登場するキャラクター (ダンジョン, 街).
/// 種類からマスターデータを引き, 指定のスプライト (空ならマスターデータのスプライト) を表示する.
/// </summary>
public class EventCharacter : Character {
	//=========================================================================
	// 変数
	//=========================================================================
	/// <summary>
	/// プレイヤーの画像.
	/// </summary>
	[SerializeField]
	private PlayerSpriteReference _playerSprites = null;

	/// <summary>
	/// Null until setup runs, so data is only meaningful after setup.
	/// </summary>
	private EventCharacterMasterData _data = null;

	//=========================================================================
	// プロパティ
	//=========================================================================
	public EventCharacterMasterData data {
		get { return this._data; }
	}

	//=========================================================================
	// public
	//=========================================================================
	/// <summary>
	/// セットアップ.
	/// </summary>
	public void setup(EventCharacterType type, string sprite) {
		this._data = EventCharacterMasterData.get(type);

		if(string.IsNullOrEmpty(sprite)) {
			sprite = this._data.sprite;
		}
		// Assigns through the base class's sprite property.
		this.sprite = this.getSprite(type, sprite);
	}

	//=========================================================================
	// Unity
	//=========================================================================
	protected override void Awake() {
		base.Awake();
		DebugUtil.assert(this._playerSprites != null, "_playerSprites is null.");
	}

	//=========================================================================
	// private
	//=========================================================================
	/// <summary>
	/// プレイヤーは指定がなければ今の称号の画像. それ以外はキャラクター画像の参照テーブルから.
	/// </summary>
	private Sprite getSprite(EventCharacterType type, string key) {
		// For a Player this is reached only when both the argument and the master's sprite key are
		// empty.
		if(type == EventCharacterType.Player && string.IsNullOrEmpty(key)) {
			var playData = SingletonGameObject<DataManager>.instance.playData;
			return this._playerSprites.getSprite(playData.bagCapacityLevel);
		}

		if(string.IsNullOrEmpty(key)) {
			// A non-player type with no key shows no sprite.
			return null;
		}

		var path = ResourcePath.getPath(ResourcePath.Reference.CharacterSpriteReference);
		// The table is loaded on every call rather than kept.
		var spriteReference = SingletonGameObject<ResourceManager>.instance.load<SpriteReferenceTable>(path);
		Sprite sprite = null;
		// TryGetValue leaves sprite null when the key is absent, so an unknown key gives no
		// sprite.
		spriteReference.TryGetValue(key, out sprite);
		return sprite;
	}
}
