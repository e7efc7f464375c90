/*
 * Front view listing every help entry from the data manager. setup refills the list after the
 * inherited clean empties it, so entries are not doubled on reopen. Choosing a cell opens a help
 * dialog for that cell's data.
 */
using UnityEngine;

public class HelpView : AbstractFacilityView {
	[SerializeField]
	private HelpScrollView	_scrollview	= null;

	// ////////////////////////////////////////////////

	public override void setup() {
		base.setup();

		var	helps = SingletonGameObject<DataManager>.instance.helps;
		foreach(var help in helps) {
			this._scrollview.addData(help);
		}
	}

	public override void clean() {
		base.clean();

		this._scrollview.clear();
	}

	protected override void Awake() {
		base.Awake();
		DebugUtil.assert(this._scrollview != null, "_scrollview is null.");

		// Subscribed once in Awake rather than in setup, so repeated opens do not stack handlers.
		this._scrollview.actionOnDecide += this.onDecideCell;
	}

	private void onDecideCell(HelpCell cell) {
		this.openDialog(() => {
			SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Decide);

			var	dialog = this.uiRoot.createDialog<HelpDialog>(ResourcePath.Dialog.HelpDialog);
			dialog.setup(cell.data);
			return dialog;
		});
	}
}
