/*
 * Drives an enemy's status panel from the EnemyBattleCharacter in enemy, which the base class sees
 * through the character override. Update shows the content only while an enemy is assigned, then
 * runs the base Update. refresh calls the base refresh, places the panel at the enemy's status
 * point projected to the screen, and writes the name, level, element and remaining action wait
 * count.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 敵の状態表示. HP, ステータス効果に加えて名前, レベル, 属性, 行動までの残り回数を表示し, 敵の頭上に付いていく.
/// 敵がいない間は中身を隠す.
/// </summary>
public class EnemyStatus : AbstractBattleCharacterStatus {
	//=========================================================================
	// 変数
	//=========================================================================
	/// <summary>
	/// 敵がいる間だけ表示する中身.
	/// </summary>
	[SerializeField]
	private GameObject _content = null;

	[SerializeField]
	private Text _nameText = null;

	[SerializeField]
	private Text _levelText = null;

	[SerializeField]
	private OrbIcon _elementIcon = null;

	/// <summary>
	/// 行動までの残り回数文字.
	/// </summary>
	[SerializeField]
	private Text _waitCountText = null;

	/// <summary>
	/// Assigned from outside through enemy; while it is null, the content stays hidden.
	/// </summary>
	private EnemyBattleCharacter _enemy = null;

	//=========================================================================
	// プロパティ
	//=========================================================================
	public EnemyBattleCharacter enemy {
		get { return this._enemy; }
		set { this._enemy = value; }
	}

	protected override AbstractBattleCharacter character {
		// Hands the same enemy to the base class as its generic character.
		get { return this._enemy; }
	}

	//=========================================================================
	// Unity
	//=========================================================================
	protected override void Awake() {
		base.Awake();
		// Checks that each serialized reference was wired up before use.
		DebugUtil.assert(this._content != null, "_content is null.");
		DebugUtil.assert(this._nameText != null, "_nameText is null.");
		DebugUtil.assert(this._levelText != null, "_levelText is null.");
		DebugUtil.assert(this._elementIcon != null, "_elementIcon is null.");
		DebugUtil.assert(this._waitCountText != null, "_waitCountText is null.");
	}

	protected override void Update() {
		// A destroyed enemy compares equal to null.
		this._content.SetActive(this._enemy != null);

		base.Update();
	}

	//=========================================================================
	// protected
	//=========================================================================
	protected override void refresh(AbstractBattleCharacter character) {
		base.refresh(character);

		// Recomputed on every refresh, so the panel follows the enemy as it or the camera moves.
		this.transform.position = this.scene.mainCamera.WorldToScreenPoint(this._enemy.statusPosition);

		// Reads _enemy without a null check, so this relies on an enemy being assigned whenever
		// refresh runs.
		this._nameText.text = this._enemy.data.name;
		this._levelText.text = this._enemy.data.level.ToString();
		// The element is taken from the enemy object, while name and level come from its data.
		this._elementIcon.type = this._enemy.element;
		this._waitCountText.text = this._enemy.actionWaitCount.ToString();
	}
}
