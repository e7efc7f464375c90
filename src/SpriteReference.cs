using UnityEngine;

/**
 * 画像の参照情報.
 */
[System.Serializable]
public class SpriteReference : AbstractReference<Sprite>
{
}
