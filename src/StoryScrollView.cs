/*
 * Scroll view of story cells that inserts each new cell at sibling index 0. A tap on the view
 * marks the newest entry read, which redraws its cell.
 */
using UnityEngine;

public class StoryScrollView : AbstractScrollView<StoryCell.Data, StoryCell> {
  protected override StoryCell addCell(StoryCell.Data data) {
    StoryCell cell = base.addCell(data);
    // viewportの中だと描画順が後ろになりタップできなかったため、一番下に表示する
    cell.transform.SetSiblingIndex(0);
    refreshLast();
    return cell;
  }

  /// <summary>
  /// ScrollRectにつけてタップしたら次にスクロール
  /// </summary>
  public void onClick() {
    if (count == 0) {
      return;
    }
    StoryCell.Data lastData = this.lastData;
    // An already-read last entry makes the tap a no-op, with no sound.
    if (!lastData.read) {
      SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Decide);
      lastData.markRead();
    }
  }

  /// <summary>
  /// 直近のCellの表示を更新
  /// </summary>
  private void refreshLast() {
    if (!hasCells) {
      return;
    }
  }
}
