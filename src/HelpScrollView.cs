/*
 * Scroll view typed to help entries drawn through HelpCell.
 */
using UnityEngine;

public class HelpScrollView : AbstractScrollView<HelpMasterData, HelpCell> {
}
