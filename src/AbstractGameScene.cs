/*
 * Base scene that runs a one-time initialization coroutine after Start and reports when it has
 * finished. Awake unloads unused assets and, unless lazy loading is on, loads the common resources
 * at once. Start then builds the coroutine, which waits a frame, runs the overridable
 * initialize(), marks the scene initialized and calls onInitialized(). Until that point
 * checkInteractable() refuses input. processOnStartGame() chooses which scene to queue from saved
 * progress, and the generic subclass adds a typed param.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// ゲーム用のシーンの基底クラス.
/// ・初期化処理対応
/// ・共通リソースのロード対応
/// 初期化タイミングは派生クラスでオンデマンドにできる
/// </summary>
public abstract class AbstractGameScene : AbstractScene
{
	private IEnumerator _initializer = null;
	private bool _isInitialized = false;

	// リソースの遅延ロードを使用するか (既定値は false が望ましい)
	private bool _useLazyLoading = false;

	// プロパティ
	public bool isInitialized { get { return _isInitialized; } }
	/// <summary>
	/// Awake reads this, so a derived class must set it before calling base.Awake() if it wants to
	/// skip the immediate common-resource load.
	/// </summary>
	protected bool useLazyLoading { get { return _useLazyLoading; } set { _useLazyLoading = value; } }

	// 活性化時
	protected override void OnEnable()
	{
		base.OnEnable();

		// 初期化コルーチンの動作再開
		if (_initializer != null)
		{
			// Unity stops coroutines when the object is disabled, so the saved enumerator is
			// started again here. On the first enable this is still null because Start has not run
			// yet.
			this.StartCoroutine(_initializer);
		}
	}
	
	// 初期化
	protected override void Awake()
	{
		base.Awake();

		// 初期化前に不要なロードをできるだけ避ける
		Resources.UnloadUnusedAssets();

		// 共通リソースをロード
		if (!_useLazyLoading)
		{
			ResourceUtil.loadCommon(false);
		}
	}

	// 処理開始
	protected override void Start()
	{
		base.Start();

		// 初期化をコルーチンで開始
		_initializer = createInitializerCoroutine();
		this.StartCoroutine(_initializer);
	}
	
	// 更新
	protected override void Update()
	{
		base.Update();
	}

	// GUI
	protected override void OnGUI()
	{
		base.OnGUI();
	}

	// 操作を受け付ける状態かを返す
	public override bool checkInteractable()
	{
		// 初期化中に処理を受け付けない
		if (!isInitialized)
		{
			return false;
		}

		// 継承元の処理を呼び出す
		if (!base.checkInteractable())
		{
			return false;
		}

		return true;
	}

	// 初期化コールーチンを生成
	private IEnumerator createInitializerCoroutine()
	{
		// Activeになるのを待つ
		yield return null;

		// 派生クラスに実装されている初期化処理
		var initializer = initialize();
		// After this nested run, _initializer is cleared so that OnEnable cannot restart a
		// finished enumerator.
		yield return this.StartCoroutine(initializer);

		// 初期化処理インスタンスを解放
		_initializer = null;

		// 初期化完了
		_isInitialized = true;

		onInitialized();
	}

	// 初期化
	protected virtual IEnumerator initialize()
	{
		// 共通リソースをロード
		yield return this.StartCoroutine(ResourceUtil.loadCommon(true));

		// プレイデータのロード (初期化済みならば既存プレイデータが返る)
		yield return this.StartCoroutine(DataManager.initializeLazily());
	}

	// 初期化が終わった時のハンドラ
	protected virtual void onInitialized()
	{
	}

	// ゲームスタート時の処理を実行 (派生クラスでタイミングを指定する)
	protected virtual bool processOnStartGame(bool skipFade = true)
	{
		// ダンジョンの途中の状態なら、ダンジョンを開く
		var dungeon_play_data = SingletonGameObject<DataManager>.instance.dungeonPlayData;
		// Order matters: an unfinished dungeon takes priority over every tutorial check. The
		// method returns true only when it has queued a scene.
		if (dungeon_play_data != null)
		{
			SingletonGameObject<GameSceneManager>.instance.addNextScene(GameSceneManager.DungeonScene, null, skipFade);
			return true;
		}

		// 初回起動直後ならタイトルへ遷移
		var play_data = SingletonGameObject<DataManager>.instance.playData;
		if (!play_data.isCompletedTutorial(TutorialFlag.Opening))
		{
			if (SingletonGameObject<GameSceneManager>.instance.isCurrentScene(GameSceneManager.TitleScene))
			{
				return false;
			}

			// オープニング
			if (goOpening(skipFade))
			{
				return true;
			}
		}

		// Execution also reaches this check when goOpening returned false because the opening
		// quest is missing or already cleared.
		if (!SingletonGameObject<GameSceneManager>.instance.isCurrentScene(GameSceneManager.TownScene) &&
			!play_data.isCompletedTutorial(TutorialFlag.Town))
		{
			// 里以外で里のチュートリアルが途中のままならワールドマップを開く
			SingletonGameObject<GameSceneManager>.instance.addNextScene(GameSceneManager.WorldMapScene, null, skipFade);
			return true;
		}

		return false;
	}

	// オープニングへ移動
	protected bool goOpening(bool skipFade = true)
	{
		var play_data = SingletonGameObject<DataManager>.instance.playData;

		// オープニングクエストを最終チェックポイントとして、プレイヤのストーリー進行状況を補正する
		var quest = SingletonGameObject<DataManager>.instance.openingQuest;
		if (quest != null && !play_data.completedQuests.Contains(quest.key))
		{
			var dungeon = quest.dungeon;
			var param = new DungeonScene.Param(dungeon, quest);
			SingletonGameObject<GameSceneManager>.instance.addNextScene(GameSceneManager.DungeonScene, param, skipFade);
			return true;
		}

		return false;
	}
}

/// <summary>
/// パラメータ用の派生クラスを定義するのに使う (具体クラスは別途作る必要があります).
/// </summary>
public abstract class AbstractGameScene<Param> : AbstractGameScene where Param : AbstractSceneParam
{
	// コンストラクタ
	protected AbstractGameScene()
	{

	}

	// 型キャスト付きのプロパティ
	public Param param
	{
		get { return (Param)base.param; }
		protected set { base.param = value; }
	}

	// シーンのパラメータを受け取った (型を検証する) 
	protected override void onReceiveParam(AbstractSceneParam param)
	{
		if (param != null)
		{
			// A null param is passed on unchecked. Only a non-null param of the wrong type trips
			// the assertion.
			DebugUtil.assert(param is Param, "param is not " + typeof(Param).Name);
		}

		base.onReceiveParam(param);
	}
}
