/*
 * Each frame that a character is present, Update calls refresh. refresh writes the HP-or-shield
 * ratio to the gauge and the value to the text. It then rebuilds the status effect icons only when
 * the ordered list of enabled effect types differs from the list last shown. _shownStatusEffects
 * caches that list and starts empty, so a character with no enabled effects builds no icons.
 * onClick opens a detail dialog for the character through the scene's UI root.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 戦闘キャラクターの状態表示の基底. HP (シールドがあればシールド) とステータス効果のアイコンを毎フレーム表示し,
/// 押されるとステータス効果の詳細を開く.
/// </summary>
public abstract class AbstractBattleCharacterStatus : AbstractUIComponent {
	//=========================================================================
	// 変数
	//=========================================================================
	[SerializeField]
	private HpGauge _hpGauge = null;

	/// <summary>
	/// HP文字.
	/// </summary>
	[SerializeField]
	private Text _hpText = null;

	/// <summary>
	/// ステータス効果のアイコンの親.
	/// </summary>
	[SerializeField]
	private Transform _statusEffectIconsRoot = null;

	/// <summary>
	/// Cloned once per enabled status effect under _statusEffectIconsRoot, and each clone takes its
	/// sprite from that effect.
	/// </summary>
	[SerializeField]
	private Image _statusEffectIconPrefab = null;

	/// <summary>
	/// 表示中のステータス効果.
	/// </summary>
	private List<StatusEffectType> _shownStatusEffects = new List<StatusEffectType>();

	//=========================================================================
	// プロパティ
	//=========================================================================
	/// <summary>
	/// 表示するキャラクター. いなければ null.
	/// </summary>
	protected abstract AbstractBattleCharacter character { get; }

	//=========================================================================
	// public
	//=========================================================================
	/// <summary>
	/// 押された時. ステータス効果の詳細を開く.
	/// </summary>
	public void onClick() {
		// If there is no character to describe, or a dialog is already on screen, the click does
		// nothing and plays no sound.
		if(this.character == null || this.uiRoot.hasDialogs) {
			return;
		}

		SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Decide);

		var dialog = this.uiRoot.createDialog<StatusEffectDetailDialog>(ResourcePath.Dialog.StatusEffectDetailDialog);
		dialog.setup(this.character);
	}

	//=========================================================================
	// Unity
	//=========================================================================
	protected override void Awake() {
		base.Awake();
		DebugUtil.assert(this._hpGauge != null, "_hpGauge is null.");
		DebugUtil.assert(this._hpText != null, "_hpText is null.");
		DebugUtil.assert(this._statusEffectIconsRoot != null, "_statusEffectIconsRoot is null.");
		DebugUtil.assert(this._statusEffectIconPrefab != null, "_statusEffectIconPrefab is null.");
	}

	protected virtual void Update() {
		if(this.character == null) {
			return;
		}

		this.refresh(this.character);
	}

	//=========================================================================
	// protected
	//=========================================================================
	/// <summary>
	/// 表示を更新する.
	/// </summary>
	protected virtual void refresh(AbstractBattleCharacter character) {
		this._hpGauge.value = character.hpOrShieldRatio;
		this._hpText.text = character.hpOrShield.ToString();

		// The icons are made again only when the effects shown change.
		var effects = character.statusEffects.Where(effect => effect.enabled).ToList();
		// Types are compared in order, so the same effects in a new order also cause a rebuild;
		// for example, [A,B] shown and [B,A] now rebuilds the icons.
		var types = effects.Select(effect => effect.type).ToList();
		if(types.SequenceEqual(this._shownStatusEffects)) {
			return;
		}

		// Old icons are cleared first so the new set replaces them instead of adding to them.
		TransformExtension.destroyChildren(this._statusEffectIconsRoot);
		foreach(var effect in effects) {
			var icon = Instantiate(this._statusEffectIconPrefab);
			icon.transform.SetParent(this._statusEffectIconsRoot, false);
			icon.sprite = effect.sprite;
		}
		// The list is cached only after a rebuild, so later frames skip rebuilding until the
		// enabled types change.
		this._shownStatusEffects = types;
	}
}
