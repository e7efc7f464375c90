/*
 * Cell showing one status effect: its sprite, a description from its type, and a localized
 * remaining-count line with the effect's waitCount passed under the name count.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


// 状態異常詳細表示用のセル.
public class StatusEffectDetailCell : AbstractDataCell<AbstractStatusEffect>
{
	//================================================================
	// ユーザ非公開フィールド.
	//================================================================
	[SerializeField] private Image _icon;
	[SerializeField] private Text _descriptionText;
	[SerializeField] private Text _countText;


	//================================================================
	// ユーザ公開メソッド.
	//================================================================
	// 設定する.
	public override void setup(AbstractStatusEffect effect)
	{
		// base.setup receives the effect before the icon and texts are filled from it.
		base.setup(effect);

		// 表示更新.
		_icon.sprite = effect.sprite;
		_descriptionText.text = effect.type.getDescription();
		// Example: a waitCount of 3 is handed to the rest_count text as count = 3.
		_countText.text = locale.statusEffect.getTextOrEmpty("rest_count")
			.formatByName(new Dictionary<string, object>()
				{
					{ "count", effect.waitCount },
				}
			);
	}


	//================================================================
	// AbstractDialog の仮想関数の実装.
	//================================================================
	// 起動直後(Awake直後).
	protected override void Awake()
	{
		base.Awake();

		DebugUtil.assert(_icon != null, "_icon is null.");
		DebugUtil.assert(_descriptionText != null, "_descriptionText is null.");
		DebugUtil.assert(_countText != null, "_countText is null.");
	}
}
