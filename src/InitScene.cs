/*
 * Prepares the game on entry and then hands off to the title scene. Awake discards cached data,
 * frees loaded resources and stops music. Start runs two coroutines side by side: one keeps the
 * scene non-interactive while the splash screen is up. The other optionally deletes the file cache
 * and optionally shows the language dialog. It then readies asset bundles, common resources and
 * data, and queues the title scene once the splash is gone.
 */
using System.Collections;
using UnityEngine;

public class InitScene : AbstractScene<InitScene.Param> {

  public enum InitType {
    Default,
    ClearCache,
    ChooseLanguage,
  }

  public class Param : AbstractSceneParam {
    private InitType _type = InitType.Default;

    public InitType type { get { return _type; } }

    public Param(InitType type) : base() {
      _type = type;
    }
  }

  /// <summary>
  /// Stored in PlayerPrefs so it survives restarts; on a first launch the key is absent and Unity's
  /// GetInt returns 0.
  /// </summary>
  private int lastOsVersion {
    get {
      return PlayerPrefs.GetInt(Definitions.PrefsKey.lastOsVersion);
    }
    set {
      PlayerPrefs.SetInt(Definitions.PrefsKey.lastOsVersion, value);
    }
  }
  [SerializeField]
  private NowLoadingCharacter _nowLoading = null;
  [SerializeField]
  private LanguageChoiceDialog _languageChoiceDialog = null;

  protected override void Awake() {
    // 直前のSceneでDataManagerに残ったキャッシュデータを破棄
    SingletonGameObject<DataManager>.destroy();
    // 直前のSceneで確保したTexture等の容量を空ける
    SingletonGameObject<ResourceManager>.instance.clear();
    SingletonGameObject<SoundManager>.instance.stopBGM(0.0f); // BGMを流しっぱなしのシーンもあるので止める
    base.Awake();
    DebugUtil.assert(_nowLoading != null, "_nowLoading is null.");
    DebugUtil.assert(_languageChoiceDialog != null, "_languageChoiceDialog is null.");
    // Kept hidden through the optional cache and language steps; goToTitle turns it on.
    _nowLoading.gameObject.SetActive(false);
  }

  protected override void Start() {
    base.Start();
    // Splash画面を表示している間にUIが操作できてしまい、遷移先のシーンのWillActivateが複数呼ばれてしまうので、
    // Splash表示中は操作できないようにする
    StartCoroutine(blockInteraction());
    StartCoroutine(initialize());
  }

  private IEnumerator initialize() {
    yield return Resources.UnloadUnusedAssets();

    // A null param behaves like Default.
    bool shouldClearCache = (param != null && param.type == InitType.ClearCache);
    int lastOsVersion = this.lastOsVersion;
    int currentOsVersion = AndroidUtil.apiLevel;
    // A stored 0 (first launch) never forces a clear; a stored 28 with a current 29 does.
    if (lastOsVersion > 0 && lastOsVersion != currentOsVersion) {
      shouldClearCache = true;
    }
    // Written every run, so the next launch compares against this device's current level.
    this.lastOsVersion = currentOsVersion;

    if (shouldClearCache) {
      clearCache();
      // Lets a frame pass after the synchronous deletion before continuing.
      yield return null;
    }

    if (param != null && param.type == InitType.ChooseLanguage) {
      LanguageChoiceDialog dialog = uiRoot.createDialog(_languageChoiceDialog);
      // Unity's equality treats a destroyed object as null, so this waits until the dialog is
      // closed and destroyed.
      yield return new WaitUntil(() => dialog == null);
    }

    yield return StartCoroutine(goToTitle());
  }

  private IEnumerator blockInteraction() {
    interactable = false;
    yield return new WaitWhile(() => Application.isShowingSplashScreen);
    interactable = true;
  }

  private IEnumerator goToTitle() {
    _nowLoading.gameObject.SetActive(true);

    // AssetBundleManagerが準備できるまで待つ
    ResourceManager resourceManager = SingletonGameObject<ResourceManager>.instance;
    // Resetting before the wait means the readiness flag below refers to the freshly reset
    // manager.
    resourceManager.resetAssetBundleManager();
    yield return new WaitUntil(() => resourceManager.isReadyAssetBundleManager);
    yield return StartCoroutine(ResourceUtil.loadCommon(true));

    yield return StartCoroutine(DataManager.initializeLazily());

    // Splash画面が消えるまで待つ
    yield return new WaitWhile(() => Application.isShowingSplashScreen);

    // Reached only after assets, common resources and data have finished loading.
    SingletonGameObject<GameSceneManager>.instance.addNextScene(GameSceneManager.TitleScene);
  }

  private void clearCache() {
    try {
      uint count = FileSystem.deleteCache();
      DebugUtil.logFormat("Deleted cache file: {0}", count);
    } catch (System.Exception e) {
      DebugUtil.error("Failed to delete cache.\n" + e.StackTrace);
    }
  }
}
