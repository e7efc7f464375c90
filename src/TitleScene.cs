/*
 * Drives the title screen. Awake disables input, hides the start prompt and restore button, and
 * hides the language and link buttons under language conditions. After the base initialization and
 * the splash screen finish, onInitialized shows the prompt, re-enables raycasts and polls until
 * purchases are initialized to enable restore. Tapping start asks for a name if none is saved,
 * then goes to the town scene or, before the opening tutorial, to the agreement, name and opening
 * flow. The cache and language buttons return to InitScene with a matching parameter. Restore
 * disables global input until the restore result or an immediate error is shown.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TitleScene : AbstractGameScene {
  [SerializeField]
  private Text _versionText = null;
  [SerializeField]
  private Transform _tapToStart = null;
  [SerializeField]
  private Button _restoreButton = null;
  [SerializeField]
  private Button _cacheButton = null;
  [SerializeField]
  private Button _languagesButton = null;
  [SerializeField]
  private Button _elrilinButton = null;

  public void onTapStart() {
    if (!checkInteractable()) {
      return;
    }
    if (uiRoot.hasDialogs) {
      return;
    }
    SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Decide);
    // An empty saved name means a name dialog is shown first, and startGame runs only after a name
    // is entered.
    if (string.IsNullOrEmpty(SingletonGameObject<DataManager>.instance.playData.name)) {
      NameInputDialog dialog = uiRoot.createDialog<NameInputDialog>(ResourcePath.Dialog.NameInputDialog);
      dialog.actionOnNamed += (name) => {
        // 名前を保存
        PlayData data = SingletonGameObject<DataManager>.instance.playData;
        data.name = name;
        startGame();
      };
    } else {
      startGame();
    }
  }

  public void onClickRestore() {
    if (!checkInteractable()) {
      return;
    }
    SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Decide);
    // Global input stays off until it is re-enabled here on an immediate error or in
    // onTransactionsRestored.
    SingletonGameObject<GameSceneManager>.instance.interactable = false;
    // The restore request is issued through delayedAction with 0.5 as its delay argument, not
    // immediately.
    delayedAction(() => {
      var restoreError = IAPManager.Restore(onTransactionsRestored);
      string message = IAPErrorTypeUtil.toMessage(restoreError);
      // A null message means the restore request started; the outcome arrives later through
      // onTransactionsRestored.
      if (message != null) {
        LocaleData.LocaleGetter localeInformation = SingletonGameObject<DataManager>.instance.locale.information;
        string title = localeInformation.getTextOrEmpty("restore_error_title");
        uiRoot.showInformation(title, message);
        SingletonGameObject<GameSceneManager>.instance.interactable = true;
      }
    }, 0.5f);
  }

  public void onClickClearCache() {
    if (!checkInteractable()) {
      return;
    }
    SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Decide);
    // InitScene deletes the file cache for this parameter and then loads back into the title
    // scene.
    SingletonGameObject<GameSceneManager>.instance.addNextScene(GameSceneManager.InitScene, new InitScene.Param(InitScene.InitType.ClearCache));
  }

  public void onClickLanguages() {
    if (!checkInteractable()) {
      return;
    }
    SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Decide);
    // InitScene shows the language choice dialog for this parameter before returning to the title.
    SingletonGameObject<GameSceneManager>.instance.addNextScene(GameSceneManager.InitScene, new InitScene.Param(InitScene.InitType.ChooseLanguage));
  }

  public void onClickElrilin() {
    if (!checkInteractable()) {
      return;
    }
    SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Decide);
    // Only this scene's flag is cleared here, and it is restored right after the URL is opened.
    interactable = false;
    delayedAction(() => {
      string url = SingletonGameObject<DataManager>.instance.locale.commons.getTextOrEmpty("elrilin_url");
      Application.OpenURL(url);
      interactable = true;
    }, 0.5f);
  }

  public override bool checkInteractable() {
    if (!base.checkInteractable()) {
      return false;
    }
    // Any open dialog blocks every title button as well as the start tap.
    if (uiRoot.hasDialogs) {
      return false;
    }
    return true;
  }

  protected override void Awake() {
    base.Awake();
    DebugUtil.assert(_versionText != null, "_versionText is null.");
    DebugUtil.assert(_tapToStart != null, "_tapToStart is null.");
    DebugUtil.assert(_restoreButton != null, "_restoreButton is null.");
    DebugUtil.assert(_cacheButton != null, "_cacheButton is null.");
    DebugUtil.assert(_languagesButton != null, "_languagesButton is null.");
    DebugUtil.assert(_elrilinButton != null, "_elrilinButton is null.");

    // Raycasts stay blocked until onInitialized so the screen cannot be tapped while loading.
    uiRoot.canvasGroup.blocksRaycasts = false;
    _tapToStart.gameObject.SetActive(false);
    _restoreButton.interactable = false;
    // With zero or one available language there is nothing to choose, so the button is hidden.
    if (I18N.languages.Length <= 1) {
      _languagesButton.gameObject.SetActive(false);
    }
    // 簡体字中国語なら表示しない
    if (I18N.defaultLanguage == SystemLanguage.ChineseSimplified) {
      _elrilinButton.gameObject.SetActive(false);
    }
    _restoreButton.gameObject.SetActive(false);
    // Appends the version to whatever prefix text the label already holds.
    _versionText.text += Definitions.appVersion;
  }

  protected override void Start() {
    base.Start();
    SingletonGameObject<DataManager>.instance.initializeAds();
    SingletonGameObject<DataManager>.instance.initializeIAP();
    SingletonGameObject<SoundManager>.instance.playBGM(BGMType.MainTheme);
  }

  protected override void Update() {
    base.Update();
  }

  protected override IEnumerator initialize() {
    yield return StartCoroutine(base.initialize());
    // Waits out the splash screen, then one more frame, before onInitialized runs.
    yield return new WaitWhile(() => Application.isShowingSplashScreen);
    yield return null;
  }

  protected override void onInitialized() {
    base.onInitialized();
    _tapToStart.gameObject.SetActive(true);
    uiRoot.canvasGroup.blocksRaycasts = true;
    // IAPの初期化状態を監視する
    StartCoroutine(checkIAP());
  }

  private IEnumerator checkIAP() {
    // Polls every frame until purchase initialization reports done.
    yield return new WaitUntil(() => SingletonGameObject<DataManager>.instance.initializedIAP);
    _restoreButton.interactable = true;
  }

  private void startGame() {
    // A true result means processOnStartGame handled the start itself, so normal routing is
    // skipped.
    if (processOnStartGame(false)) {
      return;
    }
    PlayData data = SingletonGameObject<DataManager>.instance.playData;
    // Players who have not completed the opening tutorial go through the new-game flow; everyone
    // else goes to town.
    if (!data.isCompletedTutorial(TutorialFlag.Opening)) {
      startNewGame();
    } else {
      SingletonGameObject<GameSceneManager>.instance.addNextScene(GameSceneManager.TownScene);
    }
  }

  private void startNewGame() {
    AgreementDialog dialog = uiRoot.createDialog<AgreementDialog>(ResourcePath.Dialog.AgreementDialog);
    // Name input is deferred until the agreement dialog has fully closed, so the two dialogs never
    // overlap.
    dialog.actionOnYes += () => {
      dialog.actionOnClosed += () => {
        onAgreement();
      };
      return true;
    };
  }

  private void onAgreement() {
    NameInputDialog dialog = uiRoot.createDialog<NameInputDialog>(ResourcePath.Dialog.NameInputDialog);
    dialog.actionOnNamed += (name) => {
      // 名前を保存
      PlayData data = SingletonGameObject<DataManager>.instance.playData;
      data.name = name;
      goOpening();
    };
  }

  private void onTransactionsRestored(bool success) {
    if (success) {
      // Receipts are applied only on success; in both cases a localized message is shown and
      // global input is re-enabled.
      SingletonGameObject<DataManager>.instance.applyIAPReceipt();
    }
    LocaleData.LocaleGetter localeInformation = SingletonGameObject<DataManager>.instance.locale.information;
    string title = localeInformation.getTextOrEmpty(success ? "restore_success_title" : "restore_error_title");
    string message = localeInformation.getTextOrEmpty(success ? "restore_success_message" : "restore_error_message");
    uiRoot.showInformation(title, message);
    SingletonGameObject<GameSceneManager>.instance.interactable = true;
  }
}
