using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 言語選択スクロールビュー.
/// </summary>
public class LanguageChoiceScrollView : AbstractScrollView<LanguageChoiceCell> {
}
