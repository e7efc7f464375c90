/*
 * Shows what changes on a level up, as old and new values side by side. setup takes the last and
 * current levels and shows the grade name, base salary and cost for each. The grade name and
 * salary come from playerGrade, and the cost from playerSpec. When an old and new value read the
 * same, the new one is given the old one's color and outline.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// レベルアップダイアログ.
/// </summary>
public class LevelUpDialog : AbstractCommonSimpleDialog {
	//=========================================================================
	// Param
	//=========================================================================
	/// <summary>
	/// パラメータ.
	/// </summary>
	public class Param {
		/// <summary>
		/// 旧レベル.
		/// </summary>
		public uint lastLevel;

		/// <summary>
		/// 現在レベル.
		/// </summary>
		public uint currentLevel;
	}
	
	//=========================================================================
	// 変数
	//=========================================================================
	/// <summary>
	/// 前回等級名文字.
	/// </summary>
	[SerializeField]
	private Text _lastGradeText = null;

	/// <summary>
	/// 現在等級名文字.
	/// </summary>
	[SerializeField]
	private Text _currentGradeText = null;

	/// <summary>
	/// 前回給与文字.
	/// </summary>
	[SerializeField]
	private Text _lastSalaryText = null;

	/// <summary>
	/// 現在給与文字.
	/// </summary>
	[SerializeField]
	private Text _currentSalaryText = null;

	/// <summary>
	/// 前回消費料金文字.
	/// </summary>
	[SerializeField]
	private Text _lastCostText = null;

	/// <summary>
	/// 現在消費料金文字.
	/// </summary>
	[SerializeField]
	private Text _currentCostText = null;

	/// <summary>
	/// パラメータ.
	/// </summary>
	private Param _param = new Param();

	//=========================================================================
	// イベント
	//=========================================================================
	// none

	//=========================================================================
	// public
	//=========================================================================
	/// <summary>
	/// セットアップ.
	/// </summary>
	public void setup(Param param) {
		var playerGrade = DataManager.instance.playerGrade;
		var playerSpec = DataManager.instance.playerSpec;

		this._param = param;
	
		// 旧等級名、新等級名
		{
			this._lastGradeText.text = playerGrade.getNameWithLevel(this._param.lastLevel);
			this._currentGradeText.text = playerGrade.getNameWithLevel(this._param.currentLevel);
			// The style is synced after both texts are set, because the sync compares their final
			// strings.
			this.syncTextStyle(this._lastGradeText, this._currentGradeText);
		}
		
		// 旧給与、新給与
		{
			// Salaries are formatted with toCommaSeparatedString, while costs below use plain
			// ToString. The two rows can therefore be formatted differently.
			this._lastSalaryText.text = playerGrade.getBaseSalary(this._param.lastLevel).toCommaSeparatedString();
			this._currentSalaryText.text = playerGrade.getBaseSalary(this._param.currentLevel).toCommaSeparatedString();
			this.syncTextStyle(this._lastSalaryText, this._currentSalaryText);
		}

		// 旧消費料金、新消費料金
		{
			this._lastCostText.text = playerSpec.getCost(this._param.lastLevel).ToString();
			this._currentCostText.text = playerSpec.getCost(this._param.currentLevel).ToString();
			this.syncTextStyle(this._lastCostText, this._currentCostText);
		}
	}
	
	//=========================================================================
	// private
	//=========================================================================
	/// <summary>
	/// 初期化.
	/// </summary>
	protected override void Awake() {
		base.Awake();
		DebugUtil.assert(this._lastGradeText != null, "_lastGradeText is null.");
		DebugUtil.assert(this._currentGradeText != null, "_currentGradeText is null.");
		DebugUtil.assert(this._lastSalaryText != null, "_lastSalaryText is null.");
		DebugUtil.assert(this._currentSalaryText != null, "_currentSalaryText is null.");
		DebugUtil.assert(this._lastCostText != null, "_lastCostText is null.");
		DebugUtil.assert(this._currentCostText != null, "_currentCostText is null.");
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	protected override void Start() {
		base.Start();
		this.frame.title.text = this.locale.information.getTextOrEmpty("levelup_title");
	}

	/// <summary>
	/// 文字のスタイルを同期.
	/// </summary>
    private void syncTextStyle(Text before, Text after) {
		// 違う文字ならスタイルはそのまま
		if(before.text != after.text) {
			// Different strings keep the style each label has in the prefab.
			return;
		}

		// For example, if levels 4 and 5 both show the same salary string, the new salary takes
		// the old text's color.
		after.color = before.color;

        uGUITextCustom beforeCustom = before as uGUITextCustom;
		uGUITextCustom afterCustom = after as uGUITextCustom;
		// Outline type, color and thickness are copied only when both labels are uGUITextCustom.
		// Otherwise only the color changes.
		if(beforeCustom != null && afterCustom!= null) {
			afterCustom.outlineType = beforeCustom.outlineType;
			afterCustom.outlineColor = beforeCustom.outlineColor;
			afterCustom.outlineThickness = beforeCustom.outlineThickness;
		}
	}
}
