/// <summary>
/// 利用規約の同意ダイアログ. 規約の文はプレハブが持つ.
/// はいで同意 (actionOnYes), いいえで閉じる.
/// </summary>
public class AgreementDialog : AbstractCommonYesNoDialog {
}
