/// <summary>
/// 名前入力のダイアログ.
/// </summary>
public class NameInputDialog : AbstractCommonSimpleDialog {
  //================================================================================
  // Serializable
  //================================================================================
  // 名前入力フィールド.
  [UnityEngine.SerializeField]
  private UnityEngine.UI.InputField _field;
  // プレースホルダーテキスト.
  [UnityEngine.SerializeField]
  private UnityEngine.UI.Text _placeholderText;


  //================================================================================
  // Variables
  //================================================================================
  // 文字数上限.
  private int _characterLimit;


  //================================================================================
  // Property
  //================================================================================
  /// <summary>
  /// 名前が入力された時に呼ばれるアクション.
  /// </summary>
  public event System.Action<string> actionOnNamed {
    // Handlers are combined into _actionOnNamed, which starts as an empty delegate, so invoking it
    // is valid even when nothing has subscribed.
    add { _actionOnNamed += value; }
    remove { _actionOnNamed -= value; }
  }


  //================================================================================
  // MonoBehaviour
  //================================================================================
  // Awake.
  protected override void Awake() {
    base.Awake();

    DebugUtil.assert(_field != null, "_field is null.");
    DebugUtil.assert(_placeholderText != null, "_placeholderText is null.");

    // The OK handler runs the name check and returns false, and it closes nothing itself. Closing
    // happens only when the name is confirmed in NameConfirmDialog, whose Yes handler calls
    // close(true).
    actionOnOk += () => {
      onDecide();
      return false;
    };

    // The limit set on the field is kept here, and the field's own limit is set to 0, which means
    // no limit in InputField. Typing is therefore never cut off while editing, and toValidName
    // applies the stored limit after trimming. For example, with a limit of 8, "  ABCDEFGHIJ "
    // becomes "ABCDEFGH".
    _characterLimit = _field.characterLimit;
    _field.characterLimit = 0;

    // When editing ends, the field is rewritten with the trimmed and limited text, so the player
    // sees the name that would be used.
    _field.onEndEdit.AddListener((string text) => {
      // テキストを整える
      _field.text = toValidName(text);
    });
  }

  // Start.
  protected override void Start() {
    base.Start();

    frame.title.text = locale.information.getTextOrEmpty("name_input_title");

    // An empty or null saved name falls back to the player spec's default name.
    string playerName = SingletonGameObject<DataManager>.instance.playData.name;
    if (string.IsNullOrEmpty(playerName)) {
      _field.text = SingletonGameObject<DataManager>.instance.playerSpec.defaultName;
    } else {
      _field.text = playerName;
    }
  }


  //================================================================================
  // Private
  //================================================================================
  // 名前が決定された時の処理.
  private void onDecide() {
    // The text is normalized again here, so the name checked and confirmed is exactly the text
    // left in the field.
    string name = toValidName(_field.text);
    _field.text = name;

    // A name that is empty after trimming, such as one made only of full-width spaces, opens an
    // information dialog and leaves this dialog open.
    if (string.IsNullOrEmpty(name)) {
      openDialog(() => {
        // 名前が空
        string title = locale.information.getTextOrEmpty("name_empty_title");
        string message = locale.information.getTextOrEmpty("name_empty_message");
        return uiRoot.showInformation(title, message);
      });
    } else {
      openDialog(() => {
        // 名前を表示して確認する
        NameConfirmDialog dialog = uiRoot.createDialog<NameConfirmDialog>(ResourcePath.Dialog.NameConfirmDialog);
        dialog.setup(name);
        dialog.actionOnYes += () => {
          // The naming callback is deferred to actionOnClosed, so subscribers receive the name
          // only once this dialog has closed. The name is the local value captured in onDecide,
          // not a later read of the field.
          actionOnClosed += () => {
            _actionOnNamed(name);
          };
          close(true);
          return true;
        };
        return dialog;
      });
    }
  }

  // 有効な名前にする.
  private string toValidName(string name) {
    // 前後の空白を削る
    name = name.Trim(new char[]{ ' ', '\t', '\u3000' });

    // 文字数上限
    if (_characterLimit > 0 && name.Length > _characterLimit) {
      // The first _characterLimit characters are kept, and a stored limit of 0 skips the cut
      // entirely.
      name = name.Substring(0, _characterLimit);
    }

    return name;
  }
  /// <summary>
  /// This no-op default lets the confirmation path call the delegate without a null check.
  /// </summary>
  private System.Action<string> _actionOnNamed = (string name) => {};
}
