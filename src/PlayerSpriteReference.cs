/*
 * Holds four grade sprites in serialized public fields and picks one by grade number: 0 and 1 give
 * the first sprite, 2 and 3 give their own, and 4 or any higher value gives the fourth.
 */
using UnityEngine;

/**
 * プレイヤーの画像参照のScriptableObject.
 */
[System.Serializable]
public class PlayerSpriteReference : ScriptableObject
{
	//-------------------------------------------------------------------
	// インスタンス変数.
	//-------------------------------------------------------------------
	/** ぎょしゃ. */
	public Sprite grade1 = null;

	/** まどうし. */
	public Sprite grade2 = null;

	/** せんし. */
	public Sprite grade3 = null;

	/** おうじ. */
	public Sprite grade4 = null;

	
	//-------------------------------------------------------------------
	// メソッド.
	//-------------------------------------------------------------------
	/**
	 * 称号に対応した画像データを取得する.
	 */
	public Sprite getSprite(uint grade)
	{
		// Out-of-range grades fall back to the end sprites instead of returning null.
		switch(grade)
		{
		case 0:
		case 1: return this.grade1;
		case 2: return this.grade2;
		case 3: return this.grade3;
		case 4:
		default: return this.grade4;
		}
	}
}
