/*
 * Dialog listing a dungeon's quests and opening a departure dialog for the one the player decides
 * on. setup titles the dialog with the dungeon name and adds only quests that are both appeared
 * and available to the scroll view. Awake subscribes to the view's decide event, and the handler
 * passes the stored dungeon and the decided cell's quest to a new QuestDepartureDialog.
 */
using UnityEngine;

// クエスト選択ダイアログ.
public class QuestSelectionDialog : AbstractCommonSimpleDialog
{
	//================================================================
	// ユーザ非公開フィールド.
	//================================================================
	[SerializeField] private QuestSelectionScrollView _questSelectionView;

	// ダンジョンデータ(処理用).
	private DungeonData _data;


	//================================================================
	// ユーザ公開フィールド.
	//================================================================
	// ダンジョンデータを取得する.
	public DungeonData data
	{
		get { return _data; }
	}


	//================================================================
	// ユーザ公開メソッド.
	//================================================================
	// 設定する.
	public void setup(DungeonData data)
	{
		DebugUtil.assert(data != null, "data is null.");

		// データ参照.
		_data = data;
		frame.title.text = _data.name;

		// 表示できるクエストだけ表示.
		foreach (var quest in _data.quests)
		{
			// Both flags must be true; quests failing either get no cell at all.
			if (quest.appeared)
			{
				if (quest.available)
				{
					_questSelectionView.addData(quest);
				}
			}
		}
	}


	//================================================================
	// AbstractDialog の仮想関数の実装.
	//================================================================
	// 起動直後(Awake直後).
	protected override void Awake()
	{
		base.Awake();

		DebugUtil.assert(_questSelectionView != null, "_questSelectionView is null.");

		// スクロールビューのデリゲート登録.
		_questSelectionView.actionOnDecide += onDecideCell;
	}


	//================================================================
	// ユーザ非公開関数.
	//================================================================
	// ユーザがセルに対してアクション.
	void onDecideCell(QuestSelectionCell cell)
	{
		openDialog(() =>
			{
				// SE.
				SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Decide, 1.0f);

				// ダイアログ表示.
				var dialog = uiRoot.createDialog<QuestDepartureDialog>(ResourcePath.Dialog.QuestDepartureDialog);
				// cell.data is the QuestData shown by the decided cell.
				dialog.setup(_data, cell.data);
				return dialog;
			});
	}
}
