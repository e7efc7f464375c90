/// <summary>
/// 給与明細ダイアログ.
/// </summary>
public class PayStatementDialog : AbstractDialog {
  //============================================================
  // 定数.
  //============================================================
  private const PathType pathType = PathType.External;


  //============================================================
  // Serializable.
  //============================================================
  // 給与明細全体.
  [UnityEngine.SerializeField]
  private UnityEngine.RectTransform _payStatementRoot;
  // 年.
  [UnityEngine.SerializeField]
  private UnityEngine.UI.Text _yearText;
  // 月.
  [UnityEngine.SerializeField]
  private UnityEngine.UI.Text _monthText;
  // 日.
  [UnityEngine.SerializeField]
  private UnityEngine.UI.Text _dayText;
  // 名前.
  [UnityEngine.SerializeField]
  private UnityEngine.UI.Text _nameText;
  // レベル.
  [UnityEngine.SerializeField]
  private UnityEngine.UI.Text _levelText;
  // 段位.
  [UnityEngine.SerializeField]
  private UnityEngine.UI.Text _gradeText;
  // 基本支給額.
  [UnityEngine.SerializeField]
  private UnityEngine.UI.Text _baseSalaryText;
  // クエスト賞.
  [UnityEngine.SerializeField]
  private QuestBonus[] _questBonuses = new QuestBonus[0];
  // 控除1.
  [UnityEngine.SerializeField]
  private UnityEngine.UI.Text _deductionText1;
  // 控除2.
  [UnityEngine.SerializeField]
  private UnityEngine.UI.Text _deductionText2;
  // 控除3.
  [UnityEngine.SerializeField]
  private UnityEngine.UI.Text _deductionText3;
  // 支給総額.
  [UnityEngine.SerializeField]
  private UnityEngine.UI.Text _totalPayment;
  // 控除総額.
  [UnityEngine.SerializeField]
  private UnityEngine.UI.Text _totalDeduction;
  // 差引支給額.
  [UnityEngine.SerializeField]
  private UnityEngine.UI.Text _totalIncomeText;
  // SNSボタン.
  [UnityEngine.SerializeField]
  private SocialButtons _socialButtons;


  //============================================================
  // Variables
  //============================================================
  // 給与明細.
  private PayStatementData _payStatement;

  // 送信先.
  private Target _target;
  // 保存スクリーンショットパス.
  private string _screenshotPath;
  // スクショを保存したか.
  private bool _isSavedScreenshot;


  //============================================================
  // Property
  //============================================================
  // 給与明細.
  public PayStatementData payStatement {
    // This must be set before Start runs, because Start asserts it is not null and fills every
    // text from it.
    get { return _payStatement; }
    set { _payStatement = value; }
  }


  //============================================================
  // MonoBehaviour
  //============================================================
  // Awake.
  protected override void Awake() {
    // Initializer代わり.
    base.Awake();

    DebugUtil.assert(_payStatementRoot != null, "_payStatementRoot is null.");

    DebugUtil.assert(_yearText != null, "_yearText is null.");
    DebugUtil.assert(_monthText != null, "_monthText is null.");
    DebugUtil.assert(_dayText != null, "_dayText is null.");
    DebugUtil.assert(_nameText != null, "_nameText is null.");
    DebugUtil.assert(_levelText != null, "_levelText is null.");
    DebugUtil.assert(_gradeText != null, "_gradeText is null.");
    DebugUtil.assert(_baseSalaryText != null, "_baseSalaryText is null.");
    DebugUtil.assert(_deductionText1 != null, "_deductionText1 is null.");
    DebugUtil.assert(_deductionText2 != null, "_deductionText2 is null.");
    DebugUtil.assert(_deductionText3 != null, "_deductionText3 is null.");
    DebugUtil.assert(_totalPayment != null, "_totalPayment is null.");
    DebugUtil.assert(_totalDeduction != null, "_totalDeduction is null.");
    DebugUtil.assert(_totalIncomeText != null, "_totalIncomeText is null.");
    // Each bonus slot needs both texts, because Start writes to them whether or not the statement
    // has that rank.
    foreach (QuestBonus bonus in _questBonuses) {
      DebugUtil.assert(bonus.priceText != null, "bonus.priceText is null.");
      DebugUtil.assert(bonus.countText != null, "bonus.countText is null.");
    }

    // The buttons are validated here because the language check below may deactivate them.
    _socialButtons.validate();

    // 中国版ではSNSボタンを非表示.
    if (I18N.defaultLanguage == UnityEngine.SystemLanguage.ChineseSimplified) {
      // Only the buttons' game objects are hidden, and the share methods themselves do not check
      // the language.
      _socialButtons.twitter.gameObject.SetActive(false);
      _socialButtons.facebook.gameObject.SetActive(false);
    }
  }

  // Start.
  protected override void Start() {
    base.Start();

    DebugUtil.assert(_payStatement != null, "_payStatement is null.");

    PlayData playData = SingletonGameObject<DataManager>.instance.playData;
    // Date parts are shown without padding, so March shows as "3".
    _yearText.text = _payStatement.dateTime.Year.ToString();
    _monthText.text = _payStatement.dateTime.Month.ToString();
    _dayText.text = _payStatement.dateTime.Day.ToString();
    // The name comes from the current play data, not from the statement.
    _nameText.text = playData.name;
    _levelText.text = _payStatement.level.ToString();
    _gradeText.text = _payStatement.gradeName;
    _baseSalaryText.text = _payStatement.baseSalary.toCommaSeparatedString();
    foreach (QuestBonus bonus in _questBonuses) {
      QuestBonusData data;
      // Each slot looks up its configured rank in the statement. A rank missing from the statement
      // shows 0 for both price and count.
      if (_payStatement.questBonuses.TryGetValue(bonus.rank, out data)) {
        bonus.priceText.text = data.unitPrice.toCommaSeparatedString();
        bonus.countText.text = data.count.ToString();
      } else {
        bonus.priceText.text = 0u.ToString();
        bonus.countText.text = 0u.ToString();
      }
    }
    _deductionText1.text = _payStatement.deduction1.toCommaSeparatedString();
    _deductionText2.text = _payStatement.deduction2.toCommaSeparatedString();
    _deductionText3.text = _payStatement.deduction3.toCommaSeparatedString();
    _totalPayment.text = _payStatement.totalPayment.toCommaSeparatedString();
    _totalDeduction.text = _payStatement.totalDeduction.toCommaSeparatedString();
    _totalIncomeText.text = _payStatement.totalIncome.toCommaSeparatedString();

    // The coroutine loops for as long as the dialog runs it and does nothing until a button sets
    // _target.
    StartCoroutine(shareCoroutine());
  }


  //============================================================
  // Event
  //============================================================
  // Twitterボタンが押された時.
  public void onClickTwitter() {
    // 多重押し防止
    if (_target != Target.Invalid) {
      // While a share is in progress, _target is set, so further presses are ignored until
      // resetShareStatus clears it.
      return;
    }

    SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Decide);

    // Twitterへ送信する.
    share(Target.Twitter);
  }

  // Facebookボタンが押された時.
  public void onClickFacebook() {
    // 多重押し防止
    if (_target != Target.Invalid) {
      return;
    }

    SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Decide);

    // Facebookへ送信する.
    share(Target.Facebook);
  }


  //============================================================
  // Private
  //============================================================
  // シェアのコルーチン.
  private System.Collections.IEnumerator shareCoroutine() {
    while (true) {
      // Waiting for the end of the frame lets rendering finish before ReadPixels in
      // captureScreenshot reads the screen. Saving and posting then run in the same step. A
      // successful save sets _isSavedScreenshot, which lets postSNS post at once, while a failed
      // save clears _target, so postSNS returns.
      yield return new UnityEngine.WaitForEndOfFrame();

      // スクショを保存する
      checkSavedScreenshot();
      // 保存できたら投稿する
      postSNS();

      // 少し待つ
      yield return new UnityEngine.WaitForSeconds(0.5f);
    };
  }

  // 開いた時.
  protected override void onOpened() {
    base.onOpened();

    // SE 給与受け取り
    SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Town_Salary);
  }

  // 指定先に送信する.
  private void share(Target target) {
    if (target == Target.Invalid) {
      return;
    }

    // 多重押し防止
    if (_target != Target.Invalid) {
      // share repeats the click handlers' guard, so a call made while a share is running cannot
      // replace its target.
      return;
    }

    // スクショ撮影のため、クリックストッパーを消しておく
    canvasGroup.blocksRaycasts = false;

    // Setting _target is what arms the coroutine. The path is built once and reused, and it goes
    // back to null only after a failed save.
    _target = target;
    // スクショ保存先の設定
    if (_screenshotPath == null) {
      _screenshotPath = Definitions.payStatementRoot + Definitions.payStatementName;
    }
  }

  // スクショを保存する.
  private void checkSavedScreenshot() {
    // 送信先がない
    if (_target == Target.Invalid) {
      return;
    }
    // スクショが保存されていない
    if (_screenshotPath == null) {
      return;
    }
    // スクショ保存済み
    if (_isSavedScreenshot) {
      return;
    }

    // Any exception from capturing, encoding or writing shows the generic SNS error. It also
    // clears the target and the path, so the next press starts over.
    try {
      processSave();
    } catch (System.Exception error) {
      showErrorDialog(error);
      resetShareStatus();
      _screenshotPath = null;
    }
  }

  // スクショ保存を処理をする.
  private void processSave() {
    UnityEngine.Texture2D screenshot = captureScreenshot();

    { // ファイル作成
      // The PNG bytes are taken before Destroy frees the texture made in captureScreenshot.
      byte[] bytes = screenshot.EncodeToPNG();
      Destroy(screenshot);

      // Any earlier file at the path is deleted and the folder is created before the write. The
      // existence check below then decides whether the save succeeded.
      FileSystem.deleteFile(_screenshotPath, pathType);
      FileSystem.createDirectory(Definitions.payStatementRoot, pathType);
      FileSystem.writeBytes(_screenshotPath, bytes, pathType);
    }

    // 保存確認
    if (FileSystem.existsFile(_screenshotPath, pathType)) {
      // Only this flag lets postSNS go on to post.
      _isSavedScreenshot = true;
    } else {
      // On a failed save the share status is reset, so the buttons take the next share, which
      // sets the path again.
      resetShareStatus();
      _screenshotPath = null;

      string title = locale.information.getTextOrEmpty("sns_error_title");
      string message = locale.information.getTextOrEmpty("sns_error_save_image_failure");
      uiRoot.showInformation(title, message);
    }
  }

  // SNSを使って投稿する.
  private void postSNS() {
    // 送信先がない
    if (_target == Target.Invalid) {
      return;
    }
    // スクショが保存されていない
    if (_screenshotPath == null) {
      return;
    }
    // スクショ保存に成功していない
    if (!_isSavedScreenshot) {
      return;
    }

    try {
      // An Invalid target matches no case, but postSNS has already returned before reaching this
      // switch in that case.
      switch (_target) {
      case Target.Twitter:
        postTwitter(_screenshotPath);
        break;
      case Target.Facebook:
        postFacebook(_screenshotPath);
        break;
      }
    } catch (System.Exception error) {
      showErrorDialog(error);
      resetShareStatus();
    }
    // State is reset after both success and failure. Each press therefore posts at most once, and
    // the buttons accept input again.
    resetShareStatus();
  }

  // Twitter へ投稿する.
  private void postTwitter(string path) {
    if (path == null) {
      return;
    }

    // ローカルシェアの場合、フルパスでないと正しくパスを取らない
    path = FileSystem.combinesByType(path, pathType);

    string message = locale.sns.getTextOrEmpty("twitter_message");
    string url = locale.sns.getTextOrEmpty("twitter_url").Trim();
    // An empty or whitespace-only URL text is passed on as null.
    if (url == string.Empty) {
      url = null;
    }
    SNSManager.PostTwitter(message, url, path);
  }

  // Facebook へ投稿する.
  private void postFacebook(string path) {
    if (path == null) {
      return;
    }

    // ローカルシェアの場合、フルパスでないと正しくパスを取らない
    path = FileSystem.combinesByType(path, pathType);

    string message = locale.sns.getTextOrEmpty("facebook_message");
    string url = locale.sns.getTextOrEmpty("facebook_url").Trim();
    // The Facebook URL follows the same rule, so blank text becomes null.
    if (url == string.Empty) {
      url = null;
    }
    SNSManager.PostFacebook(message, url, path);
  }

  // 送信状態をリセットする.
  private void resetShareStatus() {
    // クリックを通す
    canvasGroup.blocksRaycasts = true;

    // Clearing _target and the saved flag disarms the coroutine. _screenshotPath is kept, so a
    // later share reuses the same path.
    _target = Target.Invalid;
    _isSavedScreenshot = false;
  }

  // スクリーンショットを取る.
  private UnityEngine.Texture2D captureScreenshot() {
    UnityEngine.Canvas canvas = uiRoot.canvas;
    UnityEngine.RectTransform canvasRectTransform = canvas.GetComponent<UnityEngine.RectTransform>();

    UnityEngine.Rect rect = canvasRectTransform.rect;
    UnityEngine.Rect pixelRect = canvas.pixelRect;
    // scale converts canvas units to screen pixels. For example, a canvas 1280 units wide drawn
    // 1920 pixels wide gives scale.x of 1.5.
    UnityEngine.Vector2 scale = new UnityEngine.Vector2(pixelRect.width / rect.width, pixelRect.height / rect.height);

    // PixelAdjustRect supplies the statement's size in canvas units. Its position is replaced by
    // the computed center below.
    UnityEngine.Rect captureRect = UnityEngine.RectTransformUtility.PixelAdjustRect(_payStatementRoot, canvas);

    // The statement's world offset from the canvas position is divided by the canvas lossy scale
    // to turn it into canvas units.
    UnityEngine.Vector2 payStatementCenter = _payStatementRoot.position - canvasRectTransform.position;
    // scaleは適用しないので自前で行う
    payStatementCenter.x /= canvasRectTransform.lossyScale.x;
    payStatementCenter.y /= canvasRectTransform.lossyScale.y;
    captureRect.center = payStatementCenter;

    // scaleを適用する
    UnityEngine.Vector2 captureCenter = captureRect.center;
    // The rect's size and center are converted from canvas units into screen pixels.
    captureRect.width *= scale.x;
    captureRect.height *= scale.x;
    captureCenter.x *= scale.x;
    captureCenter.y *= scale.y;
    captureRect.center = captureCenter;

    // RenderTextureに画像があり左下を基点にしているが、Textureのcenterが左下を0とした座標になっている。
    // 余白がある方が都合がいいが余白を入れるためのwidth, heightによる添字がずれるので逆方向に計算し、次にwidth, heightの方で余白を設けるようにする。
    captureRect.position += new UnityEngine.Vector2(pixelRect.width * 0.5f, pixelRect.height * 0.5f);

    // One pixel is trimmed from each side. For example, a 600 by 400 pixel rect at xMin 100.4 and
    // yMin 50 reads 598 by 398 pixels starting at (101, 51).
    int captureBorder = 1;
    int width = UnityEngine.Mathf.RoundToInt(captureRect.width) - (captureBorder * 2);
    int height = UnityEngine.Mathf.RoundToInt(captureRect.height) - (captureBorder * 2);
    int x = UnityEngine.Mathf.RoundToInt(captureRect.xMin) + captureBorder;
    int y = UnityEngine.Mathf.RoundToInt(captureRect.yMin) + captureBorder;
    // RGB24 drops alpha. ReadPixels copies the screen area into the texture at (0, 0), and Apply
    // uploads the result.
    UnityEngine.Texture2D screenshot = new UnityEngine.Texture2D(width, height, UnityEngine.TextureFormat.RGB24, true);
    screenshot.ReadPixels(new UnityEngine.Rect(x, y, width, height), 0, 0);
    screenshot.Apply();
    return screenshot;
  }

  // エラーダイアログを表示する.
  private void showErrorDialog(System.Exception e) {
    // Every exception gets the same localized title and message.
    string title = locale.information.getTextOrEmpty("sns_error_title");
    string message = locale.information.getTextOrEmpty("sns_error_message");
    uiRoot.showInformation(title, message);
  }


  //============================================================
  // 定義
  //============================================================
  // SNSボタン.
  [System.Serializable]
  private struct SocialButtons {
    public UnityEngine.UI.Button twitter;
    public UnityEngine.UI.Button facebook;

    // 検証
    public void validate() {
      DebugUtil.assert(twitter != null, "twitter is null.");
      DebugUtil.assert(facebook != null, "facebook is null.");
    }
  }

  // クエストボーナス.
  [System.Serializable]
  private struct QuestBonus {
    /// <summary>
    /// rank is the key looked up in the statement's questBonuses in Start.
    /// </summary>
    public uint rank;
    public UnityEngine.UI.Text priceText;
    public UnityEngine.UI.Text countText;
  }

  // 送信先.
  private enum Target {
    /// <summary>存在しない.</summary>
    Invalid,
    /// <summary>Twitter.</summary>
    Twitter,
    /// <summary>Facebook.</summary>
    Facebook,
  }
}
