/*
 * Describes a sprite animation asset: an ordered array of frames, each a sprite with its display
 * duration, plus a loop flag that defaults to true.
 */
using UnityEngine;

/**
 * 画像アニメーションデータ.
 */
[System.Serializable]
public class SpriteAnimationData : ScriptableObject
{
	[System.Serializable]
	public struct Pattern
	{
        public Sprite sprite;
		public float duration;
	}


	//-------------------------------------------------------------------
	// インスタンス変数.
	//-------------------------------------------------------------------
	[SerializeField]
	private bool _isLoop = true;

	/// <summary>
	/// patterns returns this array itself, so changing an element changes the asset's data.
	/// </summary>
	[SerializeField]
	private Pattern[] _patterns = new Pattern[0];
	

	//-------------------------------------------------------------------
	// プロパティ.
	//-------------------------------------------------------------------
	/** ループ. */
	public bool isLoop { get { return this._isLoop; } }

	/** パターン情報. */
	public Pattern[] patterns { get { return this._patterns; } }
}
