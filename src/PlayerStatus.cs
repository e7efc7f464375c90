/*
 * Battle status display for the player that adds a row of orb icons to the HP and effect display
 * of the base class. The player property must be set before refresh runs, because character and
 * the orb lookup both read it. Each refresh compares the player's orbs with the list last drawn
 * and rebuilds every icon only when they differ.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// プレイヤーの状態表示. HP, ステータス効果に加えて持っているオーブを表示する.
/// </summary>
public class PlayerStatus : AbstractBattleCharacterStatus {
	//=========================================================================
	// 変数
	//=========================================================================
	/// <summary>
	/// オーブのアイコンの親.
	/// </summary>
	[SerializeField]
	private Transform _orbIconsRoot = null;

	[SerializeField]
	private OrbIcon _orbIconPrefab = null;

	private PlayerBattleCharacter _player = null;

	/// <summary>
	/// 表示中のオーブ.
	/// </summary>
	private List<ElementType> _shownOrbs = new List<ElementType>();

	//=========================================================================
	// プロパティ
	//=========================================================================
	public PlayerBattleCharacter player {
		get { return this._player; }
		set { this._player = value; }
	}

	protected override AbstractBattleCharacter character {
		get { return this._player; }
	}

	//=========================================================================
	// Unity
	//=========================================================================
	protected override void Awake() {
		base.Awake();
		DebugUtil.assert(this._orbIconsRoot != null, "_orbIconsRoot is null.");
		DebugUtil.assert(this._orbIconPrefab != null, "_orbIconPrefab is null.");
	}

	//=========================================================================
	// protected
	//=========================================================================
	protected override void refresh(AbstractBattleCharacter character) {
		base.refresh(character);

		// Oldest orb first; the icons are made again only when the orbs change.
		var orbs = this._player.orbs.ToList();
		// SequenceEqual also compares order, so the same orbs in another order rebuild the row; a
		// first refresh with no orbs matches the empty list and draws nothing.
		if(orbs.SequenceEqual(this._shownOrbs)) {
			return;
		}

		TransformExtension.destroyChildren(this._orbIconsRoot);
		foreach(var orb in orbs) {
			var icon = Instantiate(this._orbIconPrefab);
			// Passing false keeps the prefab's local position, rotation and scale under the root
			// instead of its world placement.
			icon.transform.SetParent(this._orbIconsRoot, false);
			icon.type = orb;
		}
		// The new list is kept as the snapshot for the next comparison.
		this._shownOrbs = orbs;
	}
}
