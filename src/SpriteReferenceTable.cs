using UnityEngine;

/**
 * Spriteのデータベース.
 */
[System.Serializable]
public class SpriteReferenceTable : AbstractReferenceTable<Sprite, SpriteReference>
{
}
