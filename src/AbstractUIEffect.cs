/*
 * play starts a coroutine that waits _lifetime seconds and then destroys the game object. Nothing
 * is destroyed until a subclass calls play.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// UIの上に出す一時的なエフェクトの基底. 表示時間が過ぎると自身を破棄する.
/// </summary>
public abstract class AbstractUIEffect : MonoBehaviour {
	//=========================================================================
	// 変数
	//=========================================================================
	/// <summary>
	/// 表示時間.
	/// </summary>
	[SerializeField]
	private float _lifetime = 1.0f;

	//=========================================================================
	// protected
	//=========================================================================
	/// <summary>
	/// 表示を始める. 表示時間が過ぎると自身を破棄する (元のプレハブは破棄しない).
	/// </summary>
	protected void play() {
		this.StartCoroutine(this.destroyAfterLifetime());
	}

	//=========================================================================
	// private
	//=========================================================================
	private IEnumerator destroyAfterLifetime() {
		// WaitForSeconds uses scaled time, so a timeScale of 0 keeps the effect on screen.
		yield return new WaitForSeconds(this._lifetime);

		Destroy(this.gameObject);
	}
}
