/// <summary>
/// クエストの戦闘一覧のスクロールビュー.
/// </summary>
public class QuestBattleDetailScrollView : AbstractScrollView<QuestBattleDetailCell.Data, QuestBattleDetailCell> {
}
