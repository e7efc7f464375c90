/*
 * Dialog announcing a reward from a video ad: setup shows the prize item in a CommonItemCell and a
 * localized line with the grade filled in, and the cell's detail button opens an ItemDetailDialog
 * on top. Param carries the grade and the item master data together.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

// 動画広告報酬獲得ダイアログ.
public class VideoAdsResultDialog : AbstractCommonYesNoDialog
{
	//================================================================
	// ユーザ公開クラス.
	//================================================================
	// パラメータ.
	public class Param
	{
		public uint grade; // とりあえずグレードで場合分け.
		public ItemMasterData item;

		public Param(uint grade, ItemMasterData item)
		{
			this.grade = grade;
			this.item = item;
		}
	}


	//================================================================
	// ユーザ非公開フィールド.
	//================================================================
	[SerializeField] private CommonItemCell _itemCell; // アイテム表示用のセル.
	[SerializeField] private Text _gradeText;          // グレード表示テキスト.

	private Param _param; // パラメータ.


	//================================================================
	// ユーザ公開メソッド.
	//================================================================
	// 設定する.
	public void setup(Param param)
	{
		// setup must run before the texts and cell are meaningful; both read the stored Param.
		_param = param;

		// アイテム表示用のセル.
		_itemCell.setup(new CommonItemCellData(_param.item));

		// Example: a grade of 2 is handed to the ads_result_prize text as grade = 2.
		_gradeText.text = locale.information.getTextOrEmpty("ads_result_prize")
			.formatByName(new Dictionary<string, object>()
				{
					{ "grade", _param.grade },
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

		DebugUtil.assert(_itemCell != null, "_itemCell is null.");
		DebugUtil.assert(_gradeText != null, "_gradeText is null.");

		// The detail handler is attached once in Awake, before setup fills the cell.
		_itemCell.actionOnClickDetail += onClickDetail;
	}

	// 初期化直後(Start直後).
	protected override void Start()
	{
		base.Start();

		// ダイアログのタイトル.
		frame.title.text = locale.information.getTextOrEmpty("ads_result_title");
	}


	//================================================================
	// ユーザ入力処理.
	//================================================================
	// アイテム詳細.
	void onClickDetail(CommonItemCell cell)
	{
		openDialog(() =>
		{
			SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Decide, 1.0f);

			var dialog = uiRoot.createDialog<ItemDetailDialog>(ResourcePath.Dialog.ItemDetailDialog);
			// The detail dialog is built from the cell's own data, which setup filled from the
			// Param's item.
			dialog.setup(cell.data.itemData);
			return dialog;
		});
	}
}
