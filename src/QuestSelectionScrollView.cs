using UnityEngine;

// クエスト選択用のスクロールビュー.
public class QuestSelectionScrollView : AbstractScrollView<QuestData, QuestSelectionCell>
{
}
