/*
 * Scroll-view cell that displays one QuestData: name, rank, comma-formatted reward, a new marker
 * and a background chosen by dungeon type. refresh fills all of these after the base refresh, and
 * turns off interaction for quests that are not available.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// クエスト選択用のセル.
public class QuestSelectionCell : AbstractDataCell<QuestData>
{
	//================================================================
	// ユーザ非公開フィールド.
	//================================================================
	[SerializeField] private Transform _newIndicator;
	[SerializeField] private Image _background;
	[SerializeField] private Text _nameText;
	[SerializeField] private Text _rankText;
	[SerializeField] private Text _moneyText;

	[SerializeField] private Sprite _defaultBackground;
	[SerializeField] private Sprite _extraBackground;


	//================================================================
	// AbstractDialog の仮想関数の実装.
	//================================================================
	// 起動直後(Awake直後).
	protected override void Awake()
	{
		base.Awake();

		DebugUtil.assert(_newIndicator != null, "_newIndicator is null.");
		DebugUtil.assert(_background != null, "_background is null.");
		DebugUtil.assert(_nameText != null, "_nameText is null.");
		DebugUtil.assert(_rankText != null, "_rankText is null.");
		DebugUtil.assert(_moneyText != null, "_moneyText is null.");
		DebugUtil.assert(_defaultBackground != null, "_defaultBackground is null.");
		DebugUtil.assert(_extraBackground != null, "_extraBackground is null.");
	}

	//================================
	// データを反映する.
	//================================
	public override void refresh()
	{
		base.refresh();

		_nameText.text = data.name;
		_rankText.text = data.rank.ToString();
		_moneyText.text = data.money.toCommaSeparatedString();

		// Unavailable quests lose interaction and never show the marker, even when not completed;
		// available ones show it until completed.
		if (data.available)
		{
			_newIndicator.gameObject.SetActive(!data.completed);
		}
		else
		{
			canvasGroup.interactable = false;
			_newIndicator.gameObject.SetActive(false);
		}

		refreshBackground();
	}

	//================================
	// 背景を反映する.
	//================================
	void refreshBackground()
	{
		var dungeon = data.dungeon;
		// A quest with no dungeon gets the default background, as does any dungeon type isExtra
		// rejects.
		if ((dungeon != null) && (DungeonTypeUtil.isExtra(dungeon.type)))
		{
			_background.sprite = _extraBackground;
			return;
		}

		_background.sprite = _defaultBackground;
	}
}
