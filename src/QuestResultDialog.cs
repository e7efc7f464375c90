/*
 * Dialog showing a finished quest's name and comma-formatted reward money taken from the master
 * data in a Param, with a localized title set on Start. setup needs a Param whose data is not
 * null, since both texts read from it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// クエスト結果ダイアログ.
public class QuestResultDialog : AbstractCommonSimpleDialog
{
	//================================================================
	// ユーザ公開クラス.
	//================================================================
	// パラメータ.
	public class Param
	{
		public QuestMasterData data;
	}



	//================================================================
	// ユーザ非公開フィールド.
	//================================================================
	[SerializeField] private Text _nameText;  // クエスト名.
	[SerializeField] private Text _moneyText; // 報酬金額.

	/// <summary>
	/// The default Param has no data, so the texts are only valid after setup.
	/// </summary>
	private Param _param = new Param();   // パラメータ.


	//================================================================
	// ユーザ非公開関数.
	//================================================================
	public void setup(Param param)
	{
		_param = param;

		// クエスト名
		_nameText.text = _param.data.name;

		// 報酬金額
		_moneyText.text = _param.data.money.toCommaSeparatedString();
	}

	protected override void Awake()
	{
		base.Awake();

		DebugUtil.assert(_nameText != null, "_nameText is null.");
		DebugUtil.assert(_moneyText != null, "_moneyText is null.");
	}

	protected override void Start()
	{
		base.Start();

		frame.title.text = locale.information.getTextOrEmpty("quest_result_title");
	}
}
