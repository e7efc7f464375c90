/*
 * Keeps a dictionary from each created tab button to its category, plus one selected category.
 * setup rebuilds the tabs and highlights the current selection. A click on a different tab plays a
 * sound and goes through setCategory, which updates the highlight and raises actionOnChanged.
 * Calling setCategory directly raises the event even when the category has not changed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// アイテムカテゴリのタブ群.
/// setup で渡されたカテゴリごとにタブを作り, 選ばれたカテゴリを actionOnChanged で知らせる.
/// </summary>
public class CategoryTabGroup : MonoBehaviour {
	//=========================================================================
	// 変数
	//=========================================================================
	/// <summary>
	/// タブのプレハブ. カテゴリ名を名前にして複製する.
	/// </summary>
	[SerializeField]
	private IconButton _tabPrefab = null;

	/// <summary>
	/// タブとそのカテゴリ.
	/// </summary>
	private Dictionary<IconButton, ItemCategory> _tabs = new Dictionary<IconButton, ItemCategory>();

	/// <summary>
	/// Stays Invalid until setCategory runs, so the first setup highlights no tab unless Invalid is
	/// itself among the categories.
	/// </summary>
	private ItemCategory _category = ItemCategory.Invalid;

	private Action<ItemCategory> _actionOnChanged = (ItemCategory category) => {};

	//=========================================================================
	// イベント
	//=========================================================================
	/// <summary>
	/// カテゴリが選ばれた時.
	/// </summary>
	public event Action<ItemCategory> actionOnChanged {
		add { this._actionOnChanged += value; }
		remove { this._actionOnChanged -= value; }
	}

	//=========================================================================
	// public
	//=========================================================================
	/// <summary>
	/// タブを作り直す.
	/// </summary>
	public void setup(ItemCategory[] categories) {
		// The old tabs are destroyed and the map is cleared, so a second setup replaces the tabs
		// instead of adding to them.
		foreach(var tab in this._tabs.Keys) {
			Destroy(tab.gameObject);
		}
		this._tabs.Clear();

		foreach(var category in categories) {
			var tab = Instantiate(this._tabPrefab);
			tab.transform.SetParent(this.transform, false);
			tab.name = category.ToString();
			tab.selectable = true;
			tab.actionOnClick += this.onClickTab;
			// Every tab is a new instance, so the add cannot collide. A category listed twice
			// simply gets two tabs.
			this._tabs.Add(tab, category);
		}

		// If the earlier selected category is among the new tabs, it stays highlighted.
		this.refreshTabs();
	}

	/// <summary>
	/// カテゴリを選んで知らせる.
	/// </summary>
	public void setCategory(ItemCategory category) {
		this._category = category;
		this.refreshTabs();
		this._actionOnChanged(category);
	}

	//=========================================================================
	// Unity
	//=========================================================================
	private void Awake() {
		DebugUtil.assert(this._tabPrefab != null, "_tabPrefab is null.");
	}

	//=========================================================================
	// private
	//=========================================================================
	private void onClickTab(IconButton tab) {
		var category = this._tabs[tab];
		// Clicking the tab that is already selected does nothing: no sound and no event.
		if(category == this._category) {
			return;
		}

		SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Select);
		this.setCategory(category);
	}

	private void refreshTabs() {
		foreach(var pair in this._tabs) {
			// Exactly the tabs whose category equals the current one are shown as selected, and
			// all others are cleared.
			pair.Key.selected = (pair.Value == this._category);
		}
	}
}
