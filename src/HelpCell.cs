/*
 * List cell that shows a help entry's title; Awake asserts the text reference is wired in the
 * inspector.
 */
using UnityEngine;
using UnityEngine.UI;

public class HelpCell : AbstractDataCell<HelpMasterData> {
	[SerializeField]
	private Text		_titleText	= null;

	public override void setup(HelpMasterData data) {
		base.setup(data);
		this._titleText.text = data.title;
	}

	protected override void Awake() {
		base.Awake();
		
		DebugUtil.assert(this._titleText != null, "_titleText is null.");
	}
}
