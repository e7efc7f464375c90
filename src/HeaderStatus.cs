/*
 * Shows the player's money, formatted with comma separators, in a header Text, reading it from the
 * DataManager's play data on Awake and again every frame so changes appear without any
 * notification.
 */
using UnityEngine;
using UnityEngine.UI;


// ヘッダーのステータス情報.
public class HeaderStatus : MonoBehaviour
{
	[SerializeField] private Text _moneyText;


	//--------------------------------
	// 起動直後.
	protected virtual void Awake()
	{
		DebugUtil.assert(_moneyText != null, "_moneyText is null.");
		refresh();
	}


	//--------------------------------
	// 更新.
	protected virtual void Update()
	{
		refresh();
	}

	//--------------------------------
	// 表示を更新する.
	void refresh()
	{
		var data = SingletonGameObject<DataManager>.instance.playData;

		_moneyText.text = data.money.toCommaSeparatedString();
	}
}
