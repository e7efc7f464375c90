/*
 * Confirmation dialog for selling items: setup shows the total price and refills the scroll view,
 * and Yes plays the sound chosen in Awake, raises actionOnSale and closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


// 売却ダイアログ.
public class SaleDialog : AbstractCommonYesNoDialog
{
	[SerializeField] private ItemSimpleScrollView _scrollView;
	[SerializeField] private Text _totalPriceText;

	System.Action _actionOnSale = () => {};

	public event System.Action actionOnSale
	{
		add	{ _actionOnSale += value; }
		remove { _actionOnSale -= value; }
	}

	public override void onClickYes()
	{
		// 既に開いていない or 閉じているなら処理しない.
		if (!opened || closing)
		{
			// Ignoring Yes while not open or already closing keeps actionOnSale from firing twice
			// for one dialog.
			return;
		}

		// デフォルトの SE.
		base.onClickYes();

		_actionOnSale();
		close();
	}

	public void setup(IEnumerable<ItemData> items, ulong totalPrice)
	{
		_totalPriceText.text = totalPrice.toCommaSeparatedString();

		// Clearing first makes a repeated setup replace the list instead of adding to it.
		_scrollView.clear();
		_scrollView.addDataRange(items);
		_scrollView.sort();
	}

	protected override void Awake()
	{
		base.Awake();

		DebugUtil.assert(_scrollView != null, "_scrollView is null.");
		DebugUtil.assert(_totalPriceText != null, "_totalPriceText is null.");
		yesSE = ResourcePath.SE.Town_Buy;
	}

	protected override void Start()
	{
		base.Start();

		frame.title.text = locale.information.getTextOrEmpty("sale_title");
	}
}
