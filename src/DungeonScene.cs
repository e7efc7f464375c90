/*
 * Runs one dungeon quest as a Unity scene. A finite-state machine built in Awake moves through
 * walking, encounters, treasure, player and enemy turns, results or defeat, story events,
 * tutorials and the ending. Two task queues drive timed animations, dialogs and fades. Update
 * advances both queues each frame but updates the state machine only when the transition queue is
 * empty, so state logic pauses during a battle/event fade. Progress, player status, items and
 * money are read and written through the DataManager singleton: the dungeon save is written as
 * rounds advance and cleared in onExitDungeon. Event and tutorial scripts call the public methods
 * to place characters, set backgrounds, queue story lines and choose BGM, and the states apply
 * these.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// ダンジョンシーン.
/// </summary>
public class DungeonScene : AbstractGameScene<DungeonScene.Param>
{
	/// <summary>
	/// パラメータ.
	/// </summary>
	public class Param : AbstractSceneParam
	{
		//=========================================================================
		// private
		//=========================================================================
		private DungeonData _dungeon;
		private QuestData _quest;


		//=========================================================================
		// public
		//=========================================================================
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		/// <param name="dungeon">Dungeon.</param>
		/// <param name="quest">Quest.</param>
		public Param(DungeonData dungeon, QuestData quest)
		{
			// Both references are stored as given; restoreDungeon swaps in a whole new Param built
			// from the saved quest instead of changing these fields.
			_dungeon = dungeon;
			_quest = quest;
		}

		//-----------------------------------------------------------------
		// properties
		//-----------------------------------------------------------------

		/// <summary>
		/// ダンジョンデータ.
		/// </summary>
		/// <value>The dungeon.</value>
		public DungeonData dungeon
		{
			get{ return _dungeon; }
		}

		/// <summary>
		/// クエストデータ.
		/// </summary>
		/// <value>The quest.</value>
		public QuestData quest
		{
			get{ return _quest; }
		}
	}


	/// <summary>
	/// Inspector-assigned command buttons. limitUIs sets their interactable flags from tutorial
	/// master data and always disables escape; unlimitUIs turns all four back on.
	/// </summary>
	[Serializable]
	public class Buttons
	{
		public Button fight;
		public Button magic;
		public Button item;
		public Button escape;
	}

	/// <summary>
	/// 左右.
	/// </summary>
	public enum Side
	{
		/// <summary>
		/// Left selects the left pair of event character slots and negates the appear offset in
		/// getEventCharacterAppearPositionX; Right also mirrors the character's x scale.
		/// </summary>
		Left = 0,
		Right = 1,
	}

	/// <summary>
	/// ステート.
	/// </summary>
	public enum State
	{
		/// <summary>
		/// Each value doubles as an integer FSM key, and Awake registers one state object for every
		/// value. The AbstractState.next helper compares against these keys to ignore a request for
		/// the state already current.
		/// </summary>
		None = 0,
		Start = 1,
		Move = 2,
		Treasure = 3,
		Encounter = 4,
		PlayerUpdate = 5,
		PlayerAction = 6,
		PlayerFight = 7,
		ItemEffect = 8,
		EnemyUpdate = 9,
		EnemyAction = 10,
		Exit = 11,
		Result = 12,
		Lose = 13,
		SwitchToEvent = 14,
		SwitchToBattle = 15,
		Event = 16,
		SwitchToEnding = 17,
		Ending = 18,
		Tutorial = 19,
	}


	//=========================================================================
	// private
	//=========================================================================
	[SerializeField]
	private DungeonCamera _dungeonCamera;

	[SerializeField]
	private Buttons _buttons = new Buttons();

	[SerializeField]
	private CanvasGroup _mainCanvasGroup;

	[SerializeField]
	private CanvasGroup _hudCanvasGroup;

	[SerializeField]
	private Overlay _overlay;

	[SerializeField]
	private FadeScreen _battleFadeScreen;

	[SerializeField]
	private FadeImage _uiFadeScreen;

	[SerializeField]
	private FadeImage _eventFadeScreen;

	[SerializeField]
	private FadeImage _fullFadeScreen;

	[SerializeField]
	private SpriteRenderer _background;

	[SerializeField]
	private SpriteRenderer _foreground;

	[SerializeField]
	private SpriteRenderer _eventBackground;

	[SerializeField]
	private SpriteRenderer _eventForeground;

	[SerializeField]
	private PlayerStatus _playerStatus;

	[SerializeField]
	private EnemyStatus _enemyStatus;

	[SerializeField]
	private BackButton _backButton;

	[SerializeField]
	private Button _skipButton;

	[SerializeField]
	private Transform _playerRoot;

	[SerializeField]
	private PlayerBattleCharacter _playerBattleCharacter;

	[SerializeField]
	private Transform _enemiesRoot;

	[SerializeField]
	private EnemyBattleCharacter _enemyPrefab;

	[SerializeField]
	private DungeonTreasure _treasurePrefab;

	[SerializeField]
	private Transform _effectsRoot;

	[SerializeField]
	private DamageNumberEffect _damageEffect;

	[SerializeField]
	private AbstractNumberEffect _healEffect;

	[SerializeField]
	private AbstractNumberEffect _buffEffect;

	[SerializeField]
	private AbstractNumberEffect _debuffEffect;

	[SerializeField]
	private EventCharacter _eventCharacterPrefab;

	[SerializeField]
	private Transform _eventRoot;

	[SerializeField]
	private Transform _eventLeftForwardRoot;

	[SerializeField]
	private Transform _eventLeftBackwardRoot;

	[SerializeField]
	private Transform _eventRightForwardRoot;

	[SerializeField]
	private Transform _eventRightBackwardRoot;

	[SerializeField]
	private Balloon _balloonPrefab;

	[SerializeField]
	private SwitchingContent _content;

	[SerializeField]
	private RectTransform _commandView;

	[SerializeField]
	private DungeonItemView _itemView;

	[SerializeField]
	private StoryScrollView _storyView;

	[SerializeField]
	private StaffView _staffView;

	/// <summary>
	/// Holds one instance of each nested state class. Update drives it only while the transition
	/// queue is empty, and the button handlers forward to whichever state is current.
	/// </summary>
	private FSM<DungeonScene,AbstractState> _fsm;

	/// <summary>
	/// Scene-wide queue for battle animations, cut-ins and dialog waits. Most states stay where
	/// they are while it hasTasks, so anything added here delays the next state change.
	/// </summary>
	private TaskQueue _taskQueue = new TaskQueue();

	/// <summary>
	/// Holds only the fade sequences built by changeEventMode and returnToTitle. While it has
	/// tasks, the state machine is not updated at all.
	/// </summary>
	private TaskQueue _transitionTaskQueue = new TaskQueue();

	/// <summary>
	/// Base quest or round track. changeBGM replaces it only with a valid type, and it is the track
	/// resumed after events and after a non-final special boss falls.
	/// </summary>
	private BGMType _bgm;

	/// <summary>
	/// Progress the scene resumed from; only restoreDungeon assigns it, so a new run keeps 0.
	/// MoveState compares against it to skip a save at the resume point and to skip the pre-event
	/// that initEvents already set up for that round.
	/// </summary>
	private uint _progressOnStart;

	/// <summary>
	/// Number of PlayerAction entries in the current encounter. MoveState resets it to 0, and
	/// getCurrentPlayerUpdateTiming uses it as an index into a tutorial timing table.
	/// </summary>
	private uint _playerUpdateCount = 0;

	/// <summary>
	/// When set, the next enemy is placed at the encounter position rather than ahead, and
	/// MoveState skips the walk-up. MoveState clears it once it has been used.
	/// </summary>
	private bool _skipSpawnEnemy = false;

	/// <summary>
	/// Set when a special boss falls in the final round. ExitState then skips the walk-out, and
	/// ResultState skips the completion fanfare.
	/// </summary>
	private bool _skipExit = false;

	private EnemyBattleCharacter _enemyBattleCharacter = null;

	private DungeonTreasure _treasure = null;

	private AbstractItem _selectedItem = null;

	/// <summary>
	/// Whether using _selectedItem emptied its stack. ItemEffectState reads it, resets it, and
	/// queues the item's run-out task when it is set.
	/// </summary>
	private bool _isRunOutSelectedItem = false;

	/// <summary>
	/// Pending event track: null means nothing is pending, Invalid means stop the music, and any
	/// other value is played. applyEventBGM consumes it; changeBGM and onChangeEventMode discard
	/// it.
	/// </summary>
	private BGMType? _eventBGM = BGMType.Invalid;

	/// <summary>
	/// Event waiting to play. EventState takes it over and clears this field in enter;
	/// TutorialState checks it to decide whether an event follows the tutorial.
	/// </summary>
	private QuestEvent _currentEvent;

	/// <summary>
	/// Event characters use two slots per side. Slot 1 is the front character; slot 2 holds the one
	/// pushed back when another character arrives on that side.
	/// </summary>
	private EventCharacter _eventCharacterLeft1;

	private EventCharacter _eventCharacterLeft2;

	private EventCharacter _eventCharacterRight1;

	private EventCharacter _eventCharacterRight2;

	/// <summary>
	/// Set when a character enters on that side during this frame and cleared in LateUpdate. A
	/// second arrival in the same frame therefore snaps the earlier one straight to its back
	/// position.
	/// </summary>
	private bool _enteredCharacterLeftOnCurrentFrame = false;

	private bool _enteredCharacterRightOnCurrentFrame = false;

	/// <summary>
	/// Marks that MoveState already diverted to this round's pre-event. The next MoveState entry
	/// for the same round then goes on to spawn instead of replaying the event, and clears the
	/// flag.
	/// </summary>
	private bool _finishedPreEvent = false;

	/// <summary>
	/// Filled by setEndingEvent. EventState.endEvents checks it before anything else and moves to
	/// the ending sequence.
	/// </summary>
	private QuestEvent _endingEvent;

	private TutorialQuestEvent _currentTutorial;

	/// <summary>
	/// State to resume after a tutorial or after an event that followed one; None means nothing is
	/// pending. SwitchToBattleState and TutorialState reset it to None after using it.
	/// </summary>
	private State _stateAfterTutorial;

	/// <summary>
	/// Tutorial timings already handled in this scene. nextTutorial and limitUIs skip a timing
	/// found here unless called with forced.
	/// </summary>
	private HashSet<TutorialQuestEventTiming> _processedTutorialTiming = new HashSet<TutorialQuestEventTiming>();

	/// <summary>
	/// Item that the next treasure yields during the opening or a tutorial. TreasureState takes it
	/// once and clears it.
	/// </summary>
	private ItemData _tutorialTreasureContent = null;

	/// <summary>
	/// These static tables are built on first use and then kept for every later scene instance;
	/// they map only fixed enum values.
	/// </summary>
	private static Dictionary<TutorialFlag,TutorialQuestEventTiming[]> _encounterTimings;

	private static Dictionary<TutorialQuestEventTiming,TutorialQuestEventTiming[]> _playerUpdateTimings;

	private static Dictionary<TutorialQuestEventTiming,TutorialQuestEventTiming> _winTimings;


	//-----------------------------------------------------------------
	// properties
	//-----------------------------------------------------------------
	/// <summary>
	/// オープニング中か.
	/// </summary>
	public bool isOpening
	{
		get { return this.param.quest.isOpening; }
	}

	/// <summary>
	/// チュートリアル中か.
	/// </summary>
	public bool isTutorial
	{
		get { return this.param.quest.isTutorial; }
	}

	/// <summary>
	/// オープニングまたはチュートリアル中か.
	/// </summary>
	public bool isOpeningOrTutorial
	{
		get { return isOpening || isTutorial; }
	}

	public PlayerBattleCharacter playerBattleCharacter
	{
		get { return _playerBattleCharacter; }
	}

	public EnemyBattleCharacter enemyBattleCharacter
	{
		get { return _enemyBattleCharacter; }
	}

	public EventCharacter eventCharacterLeft1
	{
		get { return _eventCharacterLeft1; }
	}

	public EventCharacter eventCharacterLeft2
	{
		get { return _eventCharacterLeft2; }
	}

	public EventCharacter eventCharacterRight1
	{
		get { return _eventCharacterRight1; }
	}

	public EventCharacter eventCharacterRight2
	{
		get { return _eventCharacterRight2; }
	}

	public IEnumerable<EventCharacter> eventCharacters
	{
		get {
			// Builds a new four-element array on each call, with empty slots included as null, so
			// callers such as getEventCharacter must skip nulls.
			return new EventCharacter[] {
				eventCharacterLeft1,
				eventCharacterLeft2,
				eventCharacterRight1,
				eventCharacterRight2,
			};
		}
	}



	//=========================================================================
	// protected
	//=========================================================================
	protected override void Awake()
	{
		base.Awake();

		Application.targetFrameRate = Definitions.targetFrameRateOnDungeon;	// ドット絵っぽくするために

		// Every inspector reference is asserted here, so a missing link is reported when the scene
		// loads rather than at first use.
		DebugUtil.assert(_dungeonCamera != null, "_dungeonCamera is null.");
		DebugUtil.assert(_mainCanvasGroup != null, "_mainCanvasGroup is null.");
		DebugUtil.assert(_hudCanvasGroup != null, "_hudCanvasGroup is null.");
		DebugUtil.assert(_overlay != null, "_overlay is null.");
		DebugUtil.assert(_battleFadeScreen != null, "_battleFadeScreen is null.");
		DebugUtil.assert(_uiFadeScreen != null, "_uiFadeScreen is null.");
		DebugUtil.assert(_eventFadeScreen != null, "_eventFadeScreen is null.");
		DebugUtil.assert(_fullFadeScreen != null, "_fullFadeScreen is null.");
		DebugUtil.assert(_background != null, "_background is null.");
		DebugUtil.assert(_foreground != null, "_foreground is null.");
		DebugUtil.assert(_eventBackground != null, "_eventBackground is null.");
		DebugUtil.assert(_eventForeground != null, "_eventForeground is null.");
		DebugUtil.assert(_playerStatus != null, "_playerStatus is null.");
		DebugUtil.assert(_enemyStatus != null, "_enemyStatus is null.");
		DebugUtil.assert(_backButton != null, "_backButton is null.");
		DebugUtil.assert(_skipButton != null, "_skipButton is null.");
		DebugUtil.assert(_playerRoot != null, "_playerRoot is null.");
		DebugUtil.assert(_playerBattleCharacter != null, "_playerBattleCharacter is null.");
		DebugUtil.assert(_enemiesRoot != null, "_enemiesRoot is null.");
		DebugUtil.assert(_enemyPrefab != null, "_enemyPrefab is null.");
		DebugUtil.assert(_treasurePrefab != null, "_treasurePrefab is null.");
		DebugUtil.assert(_effectsRoot != null, "_effectsRoot is null.");
		DebugUtil.assert(_damageEffect != null, "_damageEffect is null.");
		DebugUtil.assert(_healEffect != null, "_healEffect is null.");
		DebugUtil.assert(_buffEffect != null, "_buffEffect is null.");
		DebugUtil.assert(_debuffEffect != null, "_debuffEffect is null.");
		DebugUtil.assert(_eventCharacterPrefab != null, "_eventCharacterPrefab is null.");
		DebugUtil.assert(_eventRoot != null, "_eventRoot is null.");
		DebugUtil.assert(_eventLeftForwardRoot != null, "_eventLeftForwardRoot is null.");
		DebugUtil.assert(_eventLeftBackwardRoot != null, "_eventLeftBackwardRoot is null.");
		DebugUtil.assert(_eventRightForwardRoot != null, "_eventRightForwardRoot is null.");
		DebugUtil.assert(_eventRightBackwardRoot != null, "_eventRightBackwardRoot is null.");
		DebugUtil.assert(_balloonPrefab != null, "_balloonPrefab is null.");
		DebugUtil.assert(_content != null, "_content is null.");
		DebugUtil.assert(_commandView != null, "_commandView is null.");
		DebugUtil.assert(_itemView != null, "_itemView is null.");
		DebugUtil.assert(_storyView != null, "_storyView is null.");
		DebugUtil.assert(_staffView != null, "_staffView is null.");
		DebugUtil.assert(_buttons.fight != null, "_buttons.fight is null.");
		DebugUtil.assert(_buttons.magic != null, "_buttons.magic is null.");
		DebugUtil.assert(_buttons.item != null, "_buttons.item is null.");
		DebugUtil.assert(_buttons.escape != null, "_buttons.escape is null.");

		// state
		var fsm = new FSM<DungeonScene,AbstractState>(this);
		fsm.Add((int)State.None, new NoneState());
		fsm.Add((int)State.Start, new StartState());
		fsm.Add((int)State.Move, new MoveState());
		fsm.Add((int)State.Encounter, new EncounterState());
		fsm.Add((int)State.Treasure, new TreasureState());
		fsm.Add((int)State.PlayerUpdate, new PlayerUpdateState());
		fsm.Add((int)State.PlayerAction, new PlayerActionState());
		fsm.Add((int)State.PlayerFight, new PlayerFightState());
		fsm.Add((int)State.ItemEffect, new ItemEffectState());
		fsm.Add((int)State.EnemyUpdate, new EnemyUpdateState());
		fsm.Add((int)State.EnemyAction, new EnemyActionState());
		fsm.Add((int)State.Exit, new ExitState());
		fsm.Add((int)State.Result, new ResultState());
		fsm.Add((int)State.Lose, new LoseState());
		fsm.Add((int)State.SwitchToEvent, new SwitchToEventState());
		fsm.Add((int)State.SwitchToBattle, new SwitchToBattleState());
		fsm.Add((int)State.Event, new EventState());
		fsm.Add((int)State.SwitchToEnding, new SwitchToEndingState());
		fsm.Add((int)State.Ending, new EndingState());
		fsm.Add((int)State.Tutorial, new TutorialState());
		_fsm = fsm;
		// Start is only the default first state. initEvents may change it to Event, and
		// initTutorial may then change it to Tutorial, before the machine first updates.
		_fsm.initialKey = (int)State.Start;

		// event
		_itemView.scrollView.actionOnDecide += onDecideItem;
		// A decided item goes to whichever state is current. A detail click is honoured only in
		// PlayerAction (see onClickItemDetail).
		_itemView.scrollView.actionOnClickDetail += onClickItemDetail;
	}

	protected override void Start()
	{
		base.Start();

		// for debug
		if(this.param == null) {
			// Fallback when the scene runs without parameters from a previous scene: empty dungeon
			// and quest data built from blank master records.
			this.param = new Param(new DungeonData(new DungeonMasterData()), new QuestData(new QuestMasterData()));
		}

		// The command view sits at the bottom of the content stack. The item and story views are
		// pushed over it, and the back button starts closed.
		_content.push(_commandView, true);
		_itemView.gameObject.SetActive(false);
		_storyView.gameObject.SetActive(false);
		_staffView.gameObject.SetActive(false);
		_backButton.close(true);

		// Order matters here. initEvents reads the dungeon save that initDungeon creates or
		// restores, and initTutorial inspects the initial state key that initEvents may have
		// changed.
		initPlayer();
		initItems();
		initDungeon();
		initEvents();

		// チュートリアル
		initTutorial();

		Resources.UnloadUnusedAssets();
	}

	protected override void Update()
	{
		base.Update();

		// While the scene manager is transitioning away, neither queue nor the state machine
		// advances.
		if(isInSceneTransition) {
			return;
		}

		_taskQueue.update();
		_transitionTaskQueue.update();

		// The machine waits for every transition task, so no state enter or update runs in the
		// middle of a battle/event fade.
		if(!_transitionTaskQueue.hasTasks) {
			_fsm.update();
		}

		// This runs after the queues and the state update, so an event track requested during this
		// frame is played in the same frame.
		applyEventBGM();
	}

	protected virtual void LateUpdate()
	{
		// Resetting here, after every Update, limits the same-frame snapping in
		// instantiateEventCharacter to characters created within one frame.
		_enteredCharacterLeftOnCurrentFrame = false;
		_enteredCharacterRightOnCurrentFrame = false;
	}


	//-----------------------------------------------------------------
	// init
	//-----------------------------------------------------------------
	/// <summary>
	/// プレイヤー初期化.
	/// </summary>
	private void initPlayer()
	{
		// The player starts from new character data. When a save exists, restoreDungeon calls
		// setup again with the saved status.
		PlayerBattleCharacterData data = new PlayerBattleCharacterData();
		_playerBattleCharacter.setup(data);
		_playerStatus.player = _playerBattleCharacter;

		// camera
		_dungeonCamera.target = _playerBattleCharacter.cameraLookTarget;
	}

	/// <summary>
	/// アイテム初期化.
	/// </summary>
	private void initItems()
	{
		var playData = SingletonGameObject<DataManager>.instance.playData;

		_itemView.scrollView.clear();
		// Every bag entry gets a list cell. Accessories also register their associated effect on
		// the player at load.
		foreach(var localData in playData.itemsInBag) {
			var viewData = _itemView.scrollView.addData(localData);
			initBattleItem(viewData);

			var accessory = viewData.battleItem as AbstractAccessoryItem;
			if(accessory != null) {
				_playerBattleCharacter.addAccessoryEffect(accessory.associatedEffect);
			}
		}

		refreshView();
	}

	/// <summary>
	/// ダンジョン初期化.
	/// </summary>
	private void initDungeon()
	{
		// load
		if(SingletonGameObject<DataManager>.instance.dungeonPlayData != null) {
			// A dungeon save already exists, so this is a resume: quest, progress and player
			// status come from the save.
			restoreDungeon();
		}
		// new
		else {
			// New run: create the dungeon save for this quest and write it with forced, because
			// saveDungeon otherwise skips writes in the opening and tutorials.
			DungeonPlayData data = new DungeonPlayData();
			data.questKey = this.param.quest.master.key;
			SingletonGameObject<DataManager>.instance.dungeonPlayData = data;
			saveDungeon(true);
		}

		// param
		DungeonData dungeon = this.param.dungeon;
		QuestData quest = this.param.quest;

		// background
		Sprite background = null;
		// A quest background overrides the dungeon background when both are set. With neither set
		// the sprite stays null and the renderer is disabled; the foreground below follows the
		// same rule.
		if(string.IsNullOrEmpty(dungeon.background) == false) {
			background = getBackgroundSprite(dungeon.background);
		}
		if(string.IsNullOrEmpty(quest.background) == false) {
			background = getBackgroundSprite(quest.background);
		}
		_background.sprite = background;
		_background.enabled = (background != null);

		// foreground
		Sprite foreground = null;
		if(string.IsNullOrEmpty(dungeon.foreground) == false) {
			foreground = getBackgroundSprite(dungeon.foreground);
		}
		if(string.IsNullOrEmpty(quest.foreground) == false) {
			foreground = getBackgroundSprite(quest.foreground);
		}
		_foreground.sprite = foreground;
		_foreground.enabled = (foreground != null);

		// Uses the same arguments as createFadeOutTask, then stop, so the battle fade screen
		// starts in that setting and is not left playing.
		_battleFadeScreen.play(true, true);
		_battleFadeScreen.stop();

		// The quest track becomes the base BGM. initEvents decides whether this track or an event
		// track plays first.
		_bgm = quest.bgm;
	}

	/// <summary>
	/// 背景用のスプライトを取得.
	/// </summary>
	/// <returns>The sprite.</returns>
	/// <param name="key">Key.</param>
	private Sprite getBackgroundSprite(string key)
	{
		// An empty key returns null, so callers can pass optional background names and just
		// disable the renderer.
		if(string.IsNullOrEmpty(key)) {
			return null;
		}

		string path = ResourcePath.getBackgroundSpritePath(key);
		return SingletonGameObject<ResourceManager>.instance.load<Sprite>(path, false);
	}

	/// <summary>
	/// BGM変更.
	/// </summary>
	/// <param name="bgm">Bgm.</param>
	private void changeBGM(BGMType bgm)
	{
		// An Invalid argument keeps the current base track, so changeBGM(_bgm) or
		// changeBGM(Invalid) replays it. If the base itself is Invalid, the music stops.
		if(bgm != BGMType.Invalid) {
			_bgm = bgm;
		}

		if(_bgm != BGMType.Invalid) {
			SingletonGameObject<SoundManager>.instance.playBGM(_bgm);
		}
		else {
			SingletonGameObject<SoundManager>.instance.stopBGM();
		}
		// Discarding the pending event track keeps a stale request from overriding this change on
		// the next Update.
		_eventBGM = null;
	}

	/// <summary>
	/// Applies the event BGM.
	/// </summary>
	/// <returns><c>true</c>, if event BGM was applyed, <c>false</c> otherwise.</returns>
	private bool applyEventBGM()
	{
		// Returns false when nothing is pending; initEvents uses that to fall back to the base
		// track.
		if(_eventBGM == null) {
			return false;
		}

		if(_eventBGM == BGMType.Invalid) {
			SingletonGameObject<SoundManager>.instance.stopBGM();
		}
		else {
			SingletonGameObject<SoundManager>.instance.playBGM((BGMType)_eventBGM);
		}
		// Consumed here so the same request is not applied again on every frame.
		_eventBGM = null;

		return true;
	}

	/// <summary>
	/// イベント初期化.
	/// </summary>
	private void initEvents()
	{
		DungeonPlayData dungeonData = SingletonGameObject<DataManager>.instance.dungeonPlayData;
		// Uses the saved progress, so a resumed run replays the pre-event of the round it stopped
		// on.
		uint progress = dungeonData.progress;

		// pre events
		QuestData quest = this.param.quest;
		// Example: with 3 steps and progress 1, rounds[1].preEvent is used. At progress 3 the
		// quest is already cleared and no pre-event is looked up.
		if(quest.steps > progress) {
			QuestRoundData round = quest.rounds[(int)progress];
			QuestEventData preEvent = round.preEvent;
			if(preEvent != null) {
				_currentEvent = new QuestEvent(preEvent);
				_fsm.initialKey = (int)State.Event;
			}
		}
		// The mode switch here is immediate, with no overlay fade. Battle mode (no event) also
		// starts the base BGM through onChangeEventMode and changeBGM.
		changeEventMode(_currentEvent != null, null, true);

		if(_currentEvent != null) {
			// Preprocessing before the first state update lets the event set backgrounds and
			// request its track before anything is shown.
			_currentEvent.preprocess();
		}

		// A track requested during preprocessing wins; otherwise the base track is started.
		if(applyEventBGM() == false) {
			changeBGM(_bgm);
		}
	}

	/// <summary>
	/// チュートリアル初期化.
	/// </summary>
	private void initTutorial()
	{
		// Only the opening yields a timing at scene start. Tutorial quests reach their steps later
		// through the encounter, player-update and win timings.
		TutorialQuestEventTiming timing = TutorialQuestEventTiming.Invalid;

		if(isOpening) {
			timing = TutorialQuestEventTiming.Opening;
		}

		if(timing == TutorialQuestEventTiming.Invalid) {
			return;
		}

		var tutorialEvents = SingletonGameObject<DataManager>.instance.tutorialQuestEvents;
		TutorialQuestEventData data = null;
		if(tutorialEvents.TryGetValue(timing, out data)) {
			_currentTutorial = new TutorialQuestEvent(data);
			// forced applies the UI limits even though this timing has not been recorded as
			// handled.
			limitUIs(timing, true);
		}

		// When the scene opens on an event, the tutorial stays in _currentTutorial. After that
		// event, SwitchToBattleState sees it and runs it before Start.
		if(_fsm.initialKey != (int)State.Event) {
			_currentTutorial.preprocess();

			if(!_currentTutorial.isDone) {
				// The tutorial runs first and then hands over to the state that would otherwise
				// have started.
				_stateAfterTutorial = (State)_fsm.initialKey;
				_fsm.initialKey = (int)State.Tutorial;

				// The story view is pushed and input enabled without animation, so the tutorial
				// text is usable from the first frame.
				_content.push(_storyView.rectTransform, true);
				setInteractable(true, true);
			}
			else {
				_currentTutorial = null;
			}
		}
	}

	/// <summary>
	/// セーブ.
	/// </summary>
	/// <param name="forced">If set to <c>true</c> forced.</param>
	private void saveDungeon(bool forced = false)
	{
		// In the opening and tutorials, progress is not written, apart from the forced write that
		// creates the save.
		if(!forced && isOpeningOrTutorial) {
			return;
		}

		DungeonPlayData data = SingletonGameObject<DataManager>.instance.dungeonPlayData;
		// The player's current status is copied into the save before it is written.
		data.status = _playerBattleCharacter.status;

		SingletonGameObject<DataManager>.instance.save();
	}

	/// <summary>
	/// リストア.
	/// </summary>
	private void restoreDungeon()
	{
		DungeonPlayData dungeonData = SingletonGameObject<DataManager>.instance.dungeonPlayData;

		// The saved quest replaces the Param passed in. A quest with no dungeon data gets a blank
		// dungeon, so the background lookups in initDungeon still have an object.
		QuestData questData = dungeonData.quest;
		if(questData != null) {
			DungeonData dungeonMasterData = questData.dungeon;
			if(dungeonMasterData == null) {
				dungeonMasterData = new DungeonData(new DungeonMasterData());
			}
			this.param = new Param(dungeonMasterData, questData);
		}

		// Only here is _progressOnStart set, which marks this as a resumed run for MoveState.
		_progressOnStart = dungeonData.progress;

		PlayerBattleCharacterData playerData = new PlayerBattleCharacterData();
		PlayerBattleCharacterStatusLocalData playerStatus = dungeonData.status;
		// The saved status is passed to setup for the freshly created player data.
		_playerBattleCharacter.setup(playerData, playerStatus);
	}

	/// <summary>
	/// ダンジョン終了時.
	/// </summary>
	/// <param name="isGoal">true->ゴールにたどり着いた, false->そうでない.</param>
	private void onExitDungeon(bool isGoal = false)
	{
		// Input is turned off first, so nothing else can be triggered while the run is being
		// closed.
		setInteractable(false);

		PlayData playData = SingletonGameObject<DataManager>.instance.playData;

		// クエスト消化
		if(isOpening) {
			// The opening records only its tutorial flag. No quest, rank or money rewards are
			// given, even when isGoal is true.
			playData.completeTutorial(TutorialFlag.Opening);
		}
		else if(isGoal) {
			QuestData quest = this.param.quest;

			// The analytics call fires only when Add returns true, so a repeated clear of the same
			// quest is not reported again.
			if(!string.IsNullOrEmpty(quest.key) && playData.completedQuests.Add(quest.key)) {
				AnalyticsUtil.Progress_CompleteQuest(quest.key);
			}

			// Per-rank counters are zero-based: rank 1 increments completedQuestCounts[0]. The 0 <
			// quest.rank check keeps a rank of 0 out, and ranks past the array length are ignored.
			uint rank = quest.rank - 1;
			if(0 < quest.rank && rank < playData.completedQuestCounts.Length) {
				playData.completedQuestCounts[rank]++;
			}

			// ドロップ込みのお金
			playData.addMoney(quest.money);

			// Clearing a tutorial quest completes the first unfinished flag chosen by
			// getCurrentTutorialFlag.
			if(isTutorial) {
				playData.completeTutorial(getCurrentTutorialFlag());
			}
		}

		// The dungeon save is cleared on every exit, win or loss, so the next dungeon scene starts
		// a new run instead of resuming.
		SingletonGameObject<DataManager>.instance.dungeonPlayData = null;
		SingletonGameObject<DataManager>.instance.save();
	}

	/// <summary>
	/// アイテム決定時.
	/// </summary>
	/// <param name="cell">Cell.</param>
	private void onDecideItem(BattleItemCell cell)
	{
		// Forwarded to the current state. Only PlayerActionState overrides onDecideItem; the other
		// states ignore it.
		var state = _fsm.currentState;
		if(state != null) {
			state.onDecideItem(cell);
		}

		return;
	}

	/// <summary>
	/// アイテム詳細クリック.
	/// </summary>
	/// <param name="cell">Cell.</param>
	private void onClickItemDetail(BattleItemCell cell)
	{
		// Details open only during the command phase, and only with no pending state change, no
		// item in use and no dialog open.
		if(_fsm.currentKey != (int)State.PlayerAction) {
			return;
		}
		var state = _fsm.currentState;
		if(state != null) {
			if(state.hasNextKey) {
				return;
			}
		}
		if(_selectedItem != null) {
			return;
		}
		if(uiRoot.hasDialogs) {
			return;
		}

		SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Decide);

		var dialog = uiRoot.createDialog<ItemDetailDialog>(ResourcePath.Dialog.ItemDetailDialog);
		dialog.setup(cell.item.itemData);
	}

	/// <summary>
	/// 表示物刷新.
	/// </summary>
	private void refreshView()
	{
		_itemView.scrollView.sort();
	}


	//-----------------------------------------------------------------
	// geter
	//-----------------------------------------------------------------
	private float getCenterPositionX()
	{
		// World x of the horizontal centre of the main camera's view. Every spawn and event
		// position below is an offset from it, so all of them move with the camera.
		return mainCamera.ViewportToWorldPoint(new Vector3(0.5f, 0f)).x;
	}

	/// <summary>
	/// 自機スポーン位置を取得.
	/// </summary>
	/// <returns>The player spawn position.</returns>
	private float getPlayerSpawnPositionX()
	{
		// The player root's x acts as an offset from the centre, not as an absolute position.
		return getCenterPositionX() + _playerRoot.position.x;
	}

	/// <summary>
	/// 自機退場位置を取得.
	/// </summary>
	/// <returns>The player exit position.</returns>
	private float getPlayerExitPositionX()
	{
		// Example: with centre 0 and battle width 6, the player walks out to x 4.5.
		return getCenterPositionX() + (getBattleScreenWidth() * 0.75f);
	}

	private float getLeftSpawnPositionX()
	{
		// Left and right spawns mirror the enemies root offset about the centre. With centre 10
		// and root x 2, they are 8 and 12.
		return getCenterPositionX() - _enemiesRoot.position.x;
	}

	private float getRightSpawnPositionX()
	{
		return getCenterPositionX() + _enemiesRoot.position.x;
	}

	/// <summary>
	/// 敵までの距離を取得.
	/// </summary>
	/// <returns>The encounter distance.</returns>
	private float calcEncounterDistance()
	{
		Vector3 enemyRootPosition = _enemiesRoot.position;
		// Gap between the enemy and player roots. MoveState subtracts it from the next spawn
		// point, so the player stops that far short of the enemy.
		return enemyRootPosition.x - _playerRoot.position.x;
	}

	/// <summary>
	/// エンカウント時のスポーン座標を取得.
	/// </summary>
	/// <returns>The enemy spawn position.</returns>
	private float getEnemySpawnPositionX()
	{
		return getCenterPositionX() + _enemiesRoot.position.x;
	}

	/// <summary>
	/// 次のエンカウント用にスポーンさせる座標を取得.
	/// </summary>
	/// <returns>The next enemy spawn position.</returns>
	private float getNextEnemySpawnPositionX()
	{
		float center = getCenterPositionX();
		// 1.3 battle widths to the right of centre. Example: centre 0 and width 6 give x 7.8.
		return center + (getBattleScreenWidth() * 1.3f);
	}

	/// <summary>
	/// 次の敵データを取得.
	/// </summary>
	/// <returns>The next enemy data.</returns>
	private EnemyBattleCharacterData getNextEnemyData()
	{
		EnemyBattleCharacterData enemyData = null;

		DungeonPlayData dungeonPlayData = SingletonGameObject<DataManager>.instance.dungeonPlayData;
		QuestData quest = this.param.quest;

		uint progress = dungeonPlayData.progress;
		uint steps = quest.steps;

		QuestRoundData roundData = quest.rounds[(int)progress];

		// The final round always yields an enemy. An earlier round rolls roundData.probability and
		// returns null on a miss, which spawnNext turns into a treasure chest. Example: with 3
		// steps, progress 2 is the last round.
		bool isLast = (progress + 1) >= steps;
		if(isLast || MathUtil.nextTrialByPercentage(roundData.probability)) {
			enemyData = roundData.enemy;
			// A round with no fixed enemy draws a random one from the quest.
			if(enemyData == null) {
				enemyData = quest.nextRandomEnemy();
			}
		}

		return enemyData;
	}


	/// <summary>
	/// 次のエンカウントに向けて、敵または宝箱をスポーンさせる.
	/// </summary>
	/// <param name="activate">If set to <c>true</c> activate.</param>
	private void spawnNext(bool activate)
	{
		// With nothing placed yet, try an enemy and fall back to a chest when none was drawn.
		// Otherwise the existing enemy or chest is only moved.
		if(_enemyBattleCharacter == null && _treasure == null) {
			EnemyBattleCharacterData enemyData = getNextEnemyData();
			if(enemyData != null) {
				spawnEnemy(enemyData, !_skipSpawnEnemy);
			}

			if(_enemyBattleCharacter == null) {
				spawnTreasure();
			}
		}
		else {
			relocateEnemy(!_skipSpawnEnemy);
			relocateTreasure();
		}

		// activate false keeps the object hidden until MoveState calls spawnNext(true).
		if(_enemyBattleCharacter != null) {
			_enemyBattleCharacter.gameObject.SetActive(activate);
		}
		if(_treasure != null) {
			_treasure.gameObject.SetActive(activate);
		}
	}

	/// <summary>
	/// エンカウントさせる.
	/// </summary>
	/// <param name="data">Data.</param>
	private EnemyBattleCharacter spawnEnemy(IEnemyBattleCharacterData data, bool spawnToNext = true)
	{
		DebugUtil.assert(data != null, "EnemyBattleCharacterData is null.");
		if(data == null) {
			return null;
		}

		// An existing enemy is reused and only moved; a new one is created only when the slot is
		// empty. createRefreshEnemiesTask clears the slot before a next form is spawned.
		if(_enemyBattleCharacter == null) {
			var enemy = Instantiate(_enemyPrefab);
			enemy.transform.SetParent(_enemiesRoot, false);

			// setup
			var enemyCharacter = enemy.GetComponent<EnemyBattleCharacter>();
			enemyCharacter.setup(data);
			_enemyBattleCharacter = enemyCharacter;
		}

		relocateEnemy(spawnToNext);

		Resources.UnloadUnusedAssets();

		return _enemyBattleCharacter;
	}

	/// <summary>
	/// 敵を再配置.
	/// </summary>
	/// <param name="spawnToNext">If set to <c>true</c> spawn to next.</param>
	private void relocateEnemy(bool spawnToNext)
	{
		if(_enemyBattleCharacter == null) {
			return;
		}

		Vector3 position = _enemyBattleCharacter.transform.position;
		// spawnToNext places the enemy ahead for the walk-up. false puts it directly at the
		// encounter position, which is used for next forms and skipped walks.
		if(spawnToNext) {
			position.x = getNextEnemySpawnPositionX();
		}
		else {
			position.x = getEnemySpawnPositionX();
		}
		_enemyBattleCharacter.transform.position = position;
	}

	private DungeonTreasure spawnTreasure()
	{
		if(_treasure == null) {
			_treasure = Instantiate(_treasurePrefab);
			_treasure.transform.SetParent(_enemiesRoot, false);
		}

		relocateTreasure();

		return _treasure;
	}

	private void relocateTreasure()
	{
		if(_treasure == null) {
			return;
		}

		Vector3 position = _treasure.transform.position;
		// A chest is always placed at the next-spawn position, whatever _skipSpawnEnemy holds.
		position.x = getNextEnemySpawnPositionX();
		_treasure.transform.position = position;
	}

	/// <summary>
	/// エンエミー更新タスク作成.
	/// </summary>
	private ITask createRefreshEnemiesTask()
	{
		var enemy = _enemyBattleCharacter;

		// Returns null while the enemy lives or when there is none; callers then go on with their
		// normal state flow.
		if(enemy == null || enemy.alive) {
			return null;
		}

		// The reference is cleared before the sequence runs, so states see no enemy and spawnEnemy
		// can create a next form.
		_enemyBattleCharacter = null;

		enemy.destroyAfterDown();

		// data
		var playData = SingletonGameObject<DataManager>.instance.playData;
		var dungeonPlayData = SingletonGameObject<DataManager>.instance.dungeonPlayData;
		var tasks = new TaskQueue();

		bool hasNextForm = (enemy.data.nextForm != null);
		// Final means no next form and this was the last round. Example: 3 rounds, progress 2 and
		// no next form gives final; an enemy with a next form is never final.
		bool isFinal = !hasNextForm && (dungeonPlayData.progress + 1 >= this.param.quest.rounds.Count);
		bool isSpecialBoss = enemy.data.isSpecialBoss;

		if(isSpecialBoss) {
			// PASSエンド
			if(isFinal) {
				// A special boss falling in the final round skips the walk-out and fanfare (see
				// ExitState and ResultState).
				_skipExit = true;
			}

			// BGM停止
			tasks.add(() => {
				SingletonGameObject<SoundManager>.instance.stopBGM(5f);
			});

			// プレイヤー通常アニメーション終了
			tasks.add(enemy.createWaitForNormalAnimationTask());
			// 余韻
			tasks.addWait(0.500f);

			// フェードイン
			tasks.add(createFadeInTask());

			// 消滅
			tasks.add(() => {
				enemy.toDownBossParameter = true;
				SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Battle_Boss_Disappear);
			});

			// 消滅待ち
			tasks.addWaitForDestroy(enemy);

			// スポーン
			if(hasNextForm) {
				IEnemyBattleCharacterData nextEnemyData = enemy.data.nextForm;
				tasks.add(createSpawnNextForm(nextEnemyData));
			}

			// フェードアウト
			tasks.add(createFadeOutTask());

			// ラストの場合
			if(isFinal) {
				// インターバル
				tasks.addWait(1f);

				// フルフェードイン
				tasks.add(() => {
					_fullFadeScreen.play(false, true);
				});
				tasks.add(() => {
					// Repeats until the full-screen fade has stopped playing.
					return _fullFadeScreen.isPlaying ? TaskResult.ContinueSameFrame : TaskResult.End;
				});

				// ここから特別演出があるのでインターバル
				tasks.addWait(0.5f);
			}
			// そうでない場合
			else {
				tasks.add(() => {
					// After a non-final special boss, the base track plays again.
					SingletonGameObject<SoundManager>.instance.playBGM(_bgm);
				});
			}
		}
		else {
			// 消滅待ち
			tasks.addWaitForDestroy(enemy);

			// スポーン
			if(hasNextForm) {
				IEnemyBattleCharacterData nextEnemyData = enemy.data.nextForm;
				tasks.add(createSpawnNextForm(nextEnemyData));
			}

			// フェードアウト
			tasks.add(createFadeOutTask());

			// WIN演出追加
			if(hasNextForm == false) {
				tasks.add(createWinCutInTask());
			}
		}

		// 撤退演出だったら後続のタスクを作らない
		if(hasNextForm) {
			// A next form means the fight goes on, so no rewards, result dialog or win cut-in are
			// produced.
			return tasks;
		}

		// setup param
		BattleResultDialog.Param dialogParam = new BattleResultDialog.Param();
		dialogParam.isTutorial = isTutorial;
		dialogParam.isBoss = isFinal;

		// Bonus ratios from the ExpUp status effect and accessory are summed, and the sum goes to
		// MathUtil.addPercentage. With both absent, the base exp is used. Money and drop rate are
		// gathered the same way below.
		uint expUpRatio = 0;
		// ステータス効果
		var expUpStatusEffect = _playerBattleCharacter.getStatusEffect<ExpUpStatusEffect>(StatusEffectType.ExpUp);
		if(expUpStatusEffect != null) {
			expUpRatio += expUpStatusEffect.ratio;
		}
		// 装備品効果
		var expUpAccessoryEffect = _playerBattleCharacter.getAccessoryEffect<ExpUpAccessoryEffect>(AccessoryEffectType.ExpUp);
		if(expUpAccessoryEffect != null) {
			expUpRatio += expUpAccessoryEffect.ratio;
		}
		if(0 < expUpRatio) {
			dialogParam.exp = MathUtil.addPercentage(enemy.data.exp, expUpRatio);
		}
		else {
			dialogParam.exp = enemy.data.exp;
		}

		uint moneyUpRatio = 0;
		// ステータス効果
		var moneyUpStatusEffect = _playerBattleCharacter.getStatusEffect<MoneyUpStatusEffect>(StatusEffectType.MoneyUp);
		if(moneyUpStatusEffect != null) {
			moneyUpRatio += moneyUpStatusEffect.ratio;
		}
		// 装備品効果
		var moneyUpAccessoryEffect = _playerBattleCharacter.getAccessoryEffect<MoneyUpAccessoryEffect>(AccessoryEffectType.MoneyUp);
		if(moneyUpAccessoryEffect != null) {
			moneyUpRatio += moneyUpAccessoryEffect.ratio;
		}
		if(0 < moneyUpRatio) {
			dialogParam.money = MathUtil.addPercentage(enemy.data.money, moneyUpRatio);
		}
		else {
			dialogParam.money = enemy.data.money;
		}
		// 先に加算
		playData.addMoney(dialogParam.money);

		uint itemDropRateUpRatio = 0;
		// ステータス効果
		var itemDropRateUpStatusEffect = _playerBattleCharacter.getStatusEffect<ItemDropRateUpStatusEffect>(StatusEffectType.ItemDropRateUp);
		if(itemDropRateUpStatusEffect != null) {
			itemDropRateUpRatio += itemDropRateUpStatusEffect.ratio;
		}
		// 装備品効果
		var itemDropRateUpAccessoryEffect = _playerBattleCharacter.getAccessoryEffect<ItemDropRateUpAccessoryEffect>(AccessoryEffectType.ItemDropRateUp);
		if(itemDropRateUpAccessoryEffect != null) {
			itemDropRateUpRatio += itemDropRateUpAccessoryEffect.ratio;
		}
		foreach(var dropItem in enemy.data.dropItems) {
			// The drop bonus adds percentage points to the base chance; it does not multiply it. A
			// 20 base with a 10 bonus rolls at 30.
			uint probabilityPercent = dropItem.probability + itemDropRateUpRatio;
			if(MathUtil.nextTrialByPercentage(probabilityPercent)) {
				ItemData item = null;
				// A hit on unidentifiedProbability builds the ItemData with false as the second
				// argument; a miss builds it with true.
				if(MathUtil.nextTrialByPercentage(dropItem.unidentifiedProbability)) {
					item = new ItemData(dropItem.item, false);
				}
				else {
					item = new ItemData(dropItem.item, true);
				}
				dialogParam.items.Add(item);
			}
		}

		tasks.add(() => {
			SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Battle_Result);

			var dialog = uiRoot.createDialog<BattleResultDialog>(ResourcePath.Dialog.BattleResultDialog);
			dialog.setup(dialogParam);
			// Drops enter the bag only when the dialog closes. Accessories are then re-evaluated,
			// except after the final battle.
			dialog.actionOnClosed += () => {
				if(0 < dialogParam.items.Count) {
					foreach(var item in dialogParam.items) {
						addNewItem(item);
					}

					if(!isFinal) {
						refreshAccessory();
					}
				}
			};
			// Choosing No leaves the dungeon through createEscapeTask(false), so no escape penalty
			// is paid. The task is added to this same queue, which is still waiting on the dialog.
			dialog.actionOnNo += () => {
				_playerBattleCharacter.toEscapeParameter = true;
				SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Character_Escape);

				tasks.add(createEscapeTask(false));

				return true;
			};

			// Keeps this queue, and so the state that queued it, waiting until the dialog is
			// destroyed.
			tasks.addWaitForDestroy(dialog);
		});

		return tasks;
	}

	/// <summary>
	/// 次のフォームをスポーンさせるタスク作成.
	/// </summary>
	/// <returns>The spawn next form.</returns>
	/// <param name="data">Data.</param>
	private ITask createSpawnNextForm(IEnemyBattleCharacterData data)
	{
		if(data == null) {
			return null;
		}

		var tasks = new TaskQueue();

		tasks.addWait(0.5f);	// 余韻
		tasks.add(() => {
			// The new form is placed at the encounter position and plays its entry animation. The
			// status binding and the switch to PlayerUpdate are added only once the enemy exists,
			// since they need its reference.
			var enemy = spawnEnemy(data, false);
			enemy.toEnterParameter = true;

			tasks.add(enemy.createWaitForNormalAnimationTask());

			tasks.add(() => {
				_enemyStatus.enemy = enemy;
				// Called on whichever state is current when this step runs.
				_fsm.currentState.next(State.PlayerUpdate);
			});
		});

		return tasks;
	}

	/// <summary>
	/// WINのカットイン追加タスク作成.
	/// </summary>
	/// <returns>The win cut in task.</returns>
	private ITask createWinCutInTask()
	{
		var tasks = new TaskQueue();

		tasks.add(() => {
			var cutIn = addCutIn<BattleResultCutIn>(ResourcePath.CutIn.Win);
			// addCutIn returns null when the resource does not load. The extra wait is added only
			// when a cut-in was created.
			if(cutIn != null) {
				tasks.add(cutIn.createWaitTask());
			}
		});

		return tasks;
	}

	/// <summary>
	/// LOSEのカットイン追加タスク作成.
	/// </summary>
	/// <returns>The lose cut in task.</returns>
	private ITask createLoseCutInTask()
	{
		var tasks = new TaskQueue();

		tasks.add(() => {
			var cutIn = addCutIn<BattleResultCutIn>(ResourcePath.CutIn.Lose);
			if(cutIn != null) {
				tasks.add(cutIn.createWaitTask());
			}
		});

		return tasks;
	}

	/// <summary>
	/// 逃げるタスク.
	/// </summary>
	/// <returns>The oscape task.</returns>
	/// <param name="payPenalty">If set to <c>true</c> pay penalty.</param>
	private ITask createEscapeTask(bool payPenalty)
	{
		TaskQueue tasks = new TaskQueue();

		// 逃げる
		tasks.add(() => {
			_playerBattleCharacter.toEscapeParameter = true;
			SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Character_Escape);
			// Switching to None first stops state logic while the escape animation plays.
			_fsm.changeState((int)State.None, true);
		});

		// 逃げるアニメーション待ち
		tasks.add(_playerBattleCharacter.createWaitForEndOfUniqueAnimationTask());

		// 終了
		tasks.add(() => {
			// Only a voluntary escape pays escapePenalty. Leaving through the result dialog's No
			// passes false and pays nothing.
			if(payPenalty) {
				PlayData data = SingletonGameObject<DataManager>.instance.playData;

				// ペナルティ
				ulong penalty = data.escapePenalty;
				data.subtractMoney(penalty);
			}

			// onExitDungeon(false) gives no rewards and clears the dungeon save before the world
			// map is queued.
			onExitDungeon(false);

			// analytics
			if(payPenalty) {
				AnalyticsUtil.Quest_Escape(this.param.quest.key);
			}
			else {
				AnalyticsUtil.Quest_Return(this.param.quest.key);
			}

			SingletonGameObject<GameSceneManager>.instance.addNextScene(GameSceneManager.WorldMapScene, null, false);
		});

		return tasks;
	}


	/// <summary>
	/// アイテムの追加.
	/// </summary>
	/// <param name="item">Item.</param>
	private void addNewItem(ItemData item)
	{
		var playData = SingletonGameObject<DataManager>.instance.playData;
		var container = playData.itemsInBag;

		AbstractItemLocalData localData = null;

		// Identified items share one cell per master key: only the first copy of a key creates a
		// cell, and later copies are added to the bag without one. Each unidentified item gets its
		// own new entry.
		if(item.isIdentified) {
			bool isFirst = (container.getIdentifiedItemCount(item.master.key) == 0);

			localData = container.addIdentifiedItem(item.master);
			if(!isFirst) {
				localData = null;
			}
		}
		else {
			localData = container.addNewUnidentifiedItem(item.master);
		}

		// Only entries that need a new cell get one; the list is then re-sorted.
		if(localData != null) {
			var cellData = _itemView.scrollView.addData(localData, false);
			initBattleItem(cellData);

			refreshView();
		}
	}

	/// <summary>
	/// バトルアイテム初期化.
	/// </summary>
	/// <param name="data">Data.</param>
	private void initBattleItem(BattleItemData data)
	{
		var localData = data.item;
		var item = data.battleItem;

		// accessory
		var accessory = item as AbstractAccessoryItem;
		if(accessory != null) {
			// 割れコールバック
			accessory.actionOnBroken += () => {
				var playData = SingletonGameObject<DataManager>.instance.playData;
				var container = playData.itemsInBag;

				// アイテムのインベントリから消す
				container.removeItemOne(localData);
				// 消耗品数が０になっていたらリストから消す
				if(AbstractItemLocalData.isRunOut(localData)) {
					_itemView.scrollView.removeData(data);
					refreshView();
				}

				var locale = SingletonGameObject<DataManager>.instance.locale;
				string title = locale.information.getTextOrEmpty("broken_accessory_title");
				var args = new Dictionary<string, object>();
				args.Add("name", accessory.master.nameWithLevel);
				// The message template is filled by name, with the broken accessory's
				// level-qualified name under "name".
				string message = StringExtension.formatByName(locale.information.getTextOrEmpty("broken_accessory_message"), args);

				var dialog = uiRoot.showInformation(title, message);
				dialog.actionOnClosed += () => {
					refreshAccessory();
				};
			};
		}
	}

	/// <summary>
	/// インタラクション設定.
	/// </summary>
	/// <param name="enabled">If set to <c>true</c> enabled.</param>
	private void setInteractable(bool enabled, bool skipAnimation = false)
	{
		// uiFadeScreen plays the change, and skipAnimation stops that play at once. Raycasts on
		// the main canvas follow the same flag.
		_uiFadeScreen.play(enabled, true);
		if(skipAnimation) {
			_uiFadeScreen.stop();
		}

		_mainCanvasGroup.blocksRaycasts = enabled;
	}

	/// <summary>
	/// バトルシーンで使用するオブジェクトのアクティブ状態を設定.
	/// </summary>
	/// <param name="active">If set to <c>true</c> active.</param>
	private void setActiveBattleObjects(bool active)
	{
		_background.gameObject.SetActive(active);
		_foreground.gameObject.SetActive(active);
		_playerRoot.gameObject.SetActive(active);
		_enemiesRoot.gameObject.SetActive(active);

		_playerStatus.gameObject.SetActive(active);
		_enemyStatus.gameObject.SetActive(active);
	}

	/// <summary>
	/// イベントで使用するオブジェクトのアクティブ状態を設定.
	/// </summary>
	/// <param name="active">If set to <c>true</c> active.</param>
	private void setActiveEventObjects(bool active)
	{
		_eventBackground.gameObject.SetActive(active);
		_eventForeground.gameObject.SetActive(active);

		// The skip button is never shown in the opening or tutorials.
		_skipButton.gameObject.SetActive(isOpeningOrTutorial ? false : active);
	}

	/// <summary>
	/// 背景を初期化.
	/// </summary>
	private void initEventBackground()
	{
		// ダミー背景用（遷移演出と被るため）
		Sprite background = _background.sprite;
		// The event backdrop starts as a copy of the battle backdrop and stays that way until the
		// event calls setEventBackground or setEventForeground.
		_eventBackground.sprite = background;
		_eventBackground.enabled = (background != null);

		// ダミー前景用（遷移演出と被るため）
		Sprite foreground = _foreground.sprite;
		_eventForeground.sprite = foreground;
		_eventForeground.enabled = (foreground != null);
	}

	private void clearEventObjects()
	{
		// event character
		TransformExtension.destroyChildren(_eventRoot);
		_eventCharacterLeft1 = null;
		_eventCharacterLeft2 = null;
		_eventCharacterRight1 = null;
		_eventCharacterRight2 = null;

		// cut in
		TransformExtension.destroyChildren(uiRoot.cutInRoot);
		// ui effect
		TransformExtension.destroyChildren(uiRoot.uiEffectRoot);
	}

	/// <summary>
	/// イベントの有効無効を設定.
	/// </summary>
	/// <param name="enabled">If set to <c>true</c> enabled.</param>
	/// <param name="callback">Callback.</param>
	/// <param name="skipTransition">If set to <c>true</c> skip transition.</param>
	private void changeEventMode(bool enabled, Action callback = null, bool skipTransition = false)
	{
		// skip
		if(skipTransition) {
			// skipTransition applies the switch and the callback within this call, as initEvents
			// does at scene start.
			onChangeEventMode(enabled);
			if(callback != null) {
				callback();
			}
			return;
		}

		// The overlay blocks input for the whole sequence and releases it in the last step.
		_overlay.blocksRaycasts = true;

		_overlay.screen.play(false, true);

		// wait
		_transitionTaskQueue.add(() => {
			// Each wait step repeats until the overlay fade stops. Because the transition queue is
			// not empty, the state machine is paused throughout.
			return _overlay.screen.isPlaying ? TaskResult.ContinueSameFrame : TaskResult.End;
		});

		_transitionTaskQueue.add(() => {
			// The mode switch and the callback run between the two overlay fades.
			onChangeEventMode(enabled);

			_overlay.screen.play(true, true);

			if(callback != null) {
				callback();
			}
		});

		// wait
		_transitionTaskQueue.add(() => {
			return _overlay.screen.isPlaying ? TaskResult.ContinueSameFrame : TaskResult.End;
		});

		_transitionTaskQueue.add(() => {
			_overlay.blocksRaycasts = false;
		});
	}

	/// <summary>
	/// タイトルへ戻る.
	/// </summary>
	private void returnToTitle()
	{
		// Fade the whole screen and fade the music out over 3, then show the notice. Closing it
		// completes the run as a goal and queues the title scene.
		_fullFadeScreen.play(false, true);

		SingletonGameObject<SoundManager>.instance.stopBGM(3f);

		_transitionTaskQueue.add(() => {
			return _fullFadeScreen.isPlaying ? TaskResult.ContinueSameFrame : TaskResult.End;
		});

		_transitionTaskQueue.add(() => {
			var locale = SingletonGameObject<DataManager>.instance.locale;
			string title = locale.information.getTextOrEmpty("return_to_title_title");
			string message = locale.information.getTextOrEmpty("return_to_title_message");
			var dialog = uiRoot.showInformation(title, message);
			dialog.actionOnClosed += () => {
				onExitDungeon(true);
				SingletonGameObject<GameSceneManager>.instance.addNextScene(GameSceneManager.TitleScene, null, false);
			};
		});
	}

	/// <summary>
	/// ストーリービューをポップ.
	/// </summary>
	/// <param name="skip">If set to <c>true</c> skip.</param>
	private bool popStoryView(bool skip = false)
	{
		// Pops only when the story view is on top. The back button reopens if the view now showing
		// is not the command view, for example the item list underneath.
		if(_content.current == _storyView.rectTransform) {
			_content.pop(skip);
			if(_content.current != _commandView) {
				_backButton.open(skip);
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// イベントの有効無効を設定.
	/// </summary>
	/// <param name="enabled">If set to <c>true</c> enabled.</param>
	private void onChangeEventMode(bool enabled)
	{
		// BGMクリア
		_eventBGM = null;

		// Leaving event mode restores the base track. Entering it leaves the music to the event
		// through changeEventBGM and applyEventBGM.
		if(enabled == false) {
			changeBGM(_bgm);
		}

		if(enabled) {
			_content.push(_storyView.rectTransform, true);
			_backButton.close(true);
			_fullFadeScreen.play(true, true);
			_fullFadeScreen.stop();

			initEventBackground();
		}
		else {
			popStoryView(true);
		}

		// Interaction is on in event mode and off when back in battle mode. PlayerActionState
		// turns it on again for the command phase.
		setInteractable(enabled, true);
		setActiveBattleObjects(!enabled);
		setActiveEventObjects(enabled);
		_storyView.clear();

		// The event fade screen is reset on every switch, the same way initDungeon resets the
		// battle fade screen.
		_eventFadeScreen.play(true, true);
		_eventFadeScreen.stop();

		// clear
		clearEventObjects();
	}


	/// <summary>
	/// イベントキャラクターの登場開始位置を取得.
	/// </summary>
	private float getEventCharacterAppearPositionX(Side side)
	{
		// Example: with width 6, the right appear point is centre + 5.4 and the left one is centre
		// − 5.4.
		float ratio = 0.9f;
		if(side == Side.Left) {
			ratio *= -1;
		}

		float center = getCenterPositionX();
		float screenWidth = getBattleScreenWidth();

		return center + ratio * screenWidth;
	}

	/// <summary>
	/// イベントキャラクターを生成.
	/// </summary>
	/// <returns>The event character.</returns>
	/// <param name="type">Type.</param>
	/// <param name="side">Side.</param>
	/// <param name="sprite">Sprite.</param>
	private EventCharacter instantiateEventCharacter(EventCharacterType type, Side side, string sprite)
	{
		// type
		if(type == EventCharacterType.None) {
			return null;
		}

		// count
		if(side == Side.Left) {
			// Each side holds at most two characters. A third returns null, which
			// appearEventCharacter and enterEventCharacter pass back to their callers.
			if(_eventCharacterLeft1 != null && _eventCharacterLeft2 != null) {
				return null;
			}
		}
		else {
			if(_eventCharacterRight1 != null && _eventCharacterRight2 != null) {
				return null;
			}
		}

		// instantiate
		var character = Instantiate(_eventCharacterPrefab);
		character.transform.SetParent(_eventRoot, false);
		character.setup(type, sprite);

		if(side == Side.Left) {
			if(_eventCharacterLeft1 != null) {
				// Only the front slot was taken, so its occupant moves back to slot 2 and the new
				// character takes the front.
				_eventCharacterLeft2 = _eventCharacterLeft1;
			}
			_eventCharacterLeft1 = character;

			// If the pushed-back character entered during this same frame, it is snapped to its
			// back position now; otherwise it is left where it stands.
			if(_enteredCharacterLeftOnCurrentFrame) {
				applyEventCharacterPosition(_eventCharacterLeft2);
			}
		}
		else {
			if(_eventCharacterRight1 != null) {
				_eventCharacterRight2 = _eventCharacterRight1;
			}
			_eventCharacterRight1 = character;

			if(_enteredCharacterRightOnCurrentFrame) {
				applyEventCharacterPosition(_eventCharacterRight2);
			}
		}

		// The new character goes to slot 1's position: the side spawn point when alone, the
		// forward root when slot 2 is filled.
		applyEventCharacterPosition(character);

		// 向き変更
		if(side == Side.Right) {
			var scale = character.transform.localScale;
			// Right-side characters get a negative x scale, which addBalloon checks to mirror
			// their balloons.
			scale.x *= -1;
			character.transform.localScale = scale;
		}

		// プレイヤー以外は奥向きにする
		if(type != EventCharacterType.Player) {
			character.turnOver();
		}

		return character;
	}

	/// <summary>
	/// 立ち位置を反映.
	/// </summary>
	/// <param name="character">Character.</param>
	private void applyEventCharacterPosition(EventCharacter character)
	{
		if(character == null) {
			return;
		}

		var position = character.transform.position;
		var newPositionX = getEventCharacterPositionX(character);
		// getEventCharacterPositionX returns null for a character in no slot, and x is then left
		// unchanged.
		if(newPositionX != null) {
			position.x = (float)newPositionX;
		}
		character.transform.position = position;
	}

	/// <summary>
	/// 位置更新.
	/// </summary>
	private void refreshEventCharacters()
	{
		// Moves a lone slot-2 character to slot 1, so the front slot is not empty while the back
		// one is filled.
		if(_eventCharacterLeft1 == null && _eventCharacterLeft2 != null) {
			_eventCharacterLeft1 = _eventCharacterLeft2;
			_eventCharacterLeft2 = null;
		}
		if(_eventCharacterRight1 == null && _eventCharacterRight2 != null) {
			_eventCharacterRight1 = _eventCharacterRight2;
			_eventCharacterRight2 = null;
		}
	}

	/// <summary>
	/// 破棄されたキャラクター指しているパラメーターの消去.
	/// </summary>
	/// <param name="eventCharacter">Event character.</param>
	private void removeEventCharacter(EventCharacter eventCharacter)
	{
		// Removing slot 1 promotes slot 2; removing slot 2 just empties it.
		if(_eventCharacterLeft1 == eventCharacter) {
			_eventCharacterLeft1 = _eventCharacterLeft2;
			_eventCharacterLeft2 = null;
		}
		else if(_eventCharacterLeft2 == eventCharacter) {
			_eventCharacterLeft2 = null;
		}
		    else if(_eventCharacterRight1 == eventCharacter) {
			_eventCharacterRight1 = _eventCharacterRight2;
			_eventCharacterRight2 = null;
		}
		else if(_eventCharacterRight2 == eventCharacter) {
			_eventCharacterRight2 = null;
		}
	}

	/// <summary>
	/// 現在のチュートリアルフラグを取得.
	/// </summary>
	/// <returns>The current tutorial flag.</returns>
	private TutorialFlag getCurrentTutorialFlag()
	{
		if(isOpening) {
			return TutorialFlag.Opening;
		}

		var playData = SingletonGameObject<DataManager>.instance.playData;
		TutorialFlag[] flags = {
			TutorialFlag.Quest1,
			TutorialFlag.Quest2,
			TutorialFlag.Quest3,
			TutorialFlag.QuestOrb,
		};
		// Tutorial quests run in this fixed order, and the first not yet completed is the current
		// one. Example: Quest1 done and Quest2 not done gives Quest2; with all four done the
		// result is Invalid.
		foreach(var flag in flags) {
			if(playData.isCompletedTutorial(flag) == false) {
				return flag;
			}
		}

		return TutorialFlag.Invalid;
	}

	/// <summary>
	/// 現在のエンカウント時のチュートリアルタイミングを取得.
	/// </summary>
	/// <returns>The current encounter timing.</returns>
	private TutorialQuestEventTiming getCurrentEncounterTiming()
	{
		// The opening always returns FirstEncounter, whatever the progress.
		if(isOpening) {
			return TutorialQuestEventTiming.FirstEncounter;
		}
		if(!isTutorial) {
			return TutorialQuestEventTiming.Invalid;
		}

		// progress
		var dungeonPlayData = SingletonGameObject<DataManager>.instance.dungeonPlayData;
		uint progress = dungeonPlayData.progress;
		TutorialFlag flag = getCurrentTutorialFlag();

		// timings
		if(_encounterTimings == null) {
			var dictionary = new Dictionary<TutorialFlag,TutorialQuestEventTiming[]>();

			dictionary.Add(TutorialFlag.Opening, new TutorialQuestEventTiming[] {
				TutorialQuestEventTiming.FirstEncounter,
			});

			dictionary.Add(TutorialFlag.Quest1, new TutorialQuestEventTiming[] {
				TutorialQuestEventTiming.Quest1_Battle1,
				TutorialQuestEventTiming.Quest1_Battle2,
				TutorialQuestEventTiming.Quest1_Battle3,
			});

			dictionary.Add(TutorialFlag.Quest2, new TutorialQuestEventTiming[] {
				TutorialQuestEventTiming.Quest2_Battle1,
				TutorialQuestEventTiming.Quest2_Battle2,
				TutorialQuestEventTiming.Quest2_Battle3,
			});

			dictionary.Add(TutorialFlag.Quest3, new TutorialQuestEventTiming[] {
				TutorialQuestEventTiming.Quest3_Battle1,
				TutorialQuestEventTiming.Quest3_Battle2,
				TutorialQuestEventTiming.Quest3_Battle3,
				TutorialQuestEventTiming.Quest3_Battle4,
			});

			dictionary.Add(TutorialFlag.QuestOrb, new TutorialQuestEventTiming[] {
				TutorialQuestEventTiming.QuestOrb_Battle1,
				TutorialQuestEventTiming.QuestOrb_Battle2,
				TutorialQuestEventTiming.QuestOrb_Battle3,
				TutorialQuestEventTiming.QuestOrb_Battle4,
				TutorialQuestEventTiming.QuestOrb_Battle5,
				TutorialQuestEventTiming.QuestOrb_Battle6,
			});

			_encounterTimings = dictionary;
		}

		// timing
		TutorialQuestEventTiming[] timings = null;
		// Indexed by dungeon progress. Example: Quest3 at progress 2 gives Quest3_Battle3;
		// progress 4 is past its four entries and gives Invalid.
		if(_encounterTimings.TryGetValue(flag, out timings) && progress < timings.Length) {
			return timings[progress];
		}

		return TutorialQuestEventTiming.Invalid;
	}

	private TutorialQuestEventTiming getCurrentWinTiming()
	{
		if(!isOpeningOrTutorial) {
			return TutorialQuestEventTiming.Invalid;
		}

		if(_winTimings == null) {
			var dictionary = new Dictionary<TutorialQuestEventTiming,TutorialQuestEventTiming>();

			// Only QuestOrb_Battle1 has a win tutorial; every other encounter timing gives
			// Invalid.
			dictionary.Add(TutorialQuestEventTiming.QuestOrb_Battle1, TutorialQuestEventTiming.QuestOrb_Battle1_Win);

			_winTimings = dictionary;
		}

		// timings
		var timing = getCurrentEncounterTiming();
		TutorialQuestEventTiming result;
		if(_winTimings.TryGetValue(timing, out result)) {
			return result;
		}

		return TutorialQuestEventTiming.Invalid;
	}

	private TutorialQuestEventTiming getCurrentPlayerUpdateTiming()
	{
		if(!isOpeningOrTutorial) {
			return TutorialQuestEventTiming.Invalid;
		}

		// data
		if(_playerUpdateTimings == null) {
			var dictionary = new Dictionary<TutorialQuestEventTiming,TutorialQuestEventTiming[]>();

			dictionary.Add(
				TutorialQuestEventTiming.Quest1_Battle1,
				new TutorialQuestEventTiming[] {
					TutorialQuestEventTiming.Invalid,
					TutorialQuestEventTiming.Quest1_Battle1_2,
				}
			);
			dictionary.Add(
				TutorialQuestEventTiming.Quest1_Battle2,
				new TutorialQuestEventTiming[] {
					TutorialQuestEventTiming.Invalid,
					TutorialQuestEventTiming.Quest1_Battle2_2,
				}
			);
			dictionary.Add(
				TutorialQuestEventTiming.Quest1_Battle3,
				new TutorialQuestEventTiming[] {
					TutorialQuestEventTiming.Invalid,
					TutorialQuestEventTiming.Quest1_Battle3_2,
				}
			);

			dictionary.Add(
				TutorialQuestEventTiming.Quest2_Battle1,
				new TutorialQuestEventTiming[] {
					TutorialQuestEventTiming.Invalid,
					TutorialQuestEventTiming.Quest2_Battle1_2,
				}
			);
			dictionary.Add(
				TutorialQuestEventTiming.Quest2_Battle2,
				new TutorialQuestEventTiming[] {
					TutorialQuestEventTiming.Invalid,
					TutorialQuestEventTiming.Quest2_Battle2_2,
				}
			);
			dictionary.Add(
				TutorialQuestEventTiming.Quest2_Battle3,
				new TutorialQuestEventTiming[] {
					TutorialQuestEventTiming.Invalid,
					TutorialQuestEventTiming.Quest2_Battle3_2,
				}
			);

			dictionary.Add(
				TutorialQuestEventTiming.Quest3_Battle1,
				new TutorialQuestEventTiming[] {
					TutorialQuestEventTiming.Invalid,
					TutorialQuestEventTiming.Quest3_Battle1_2,
				}
			);
			dictionary.Add(
				TutorialQuestEventTiming.Quest3_Battle2,
				new TutorialQuestEventTiming[] {
					TutorialQuestEventTiming.Invalid,
					TutorialQuestEventTiming.Quest3_Battle2_2,
				}
			);
			dictionary.Add(
				TutorialQuestEventTiming.Quest3_Battle3,
				new TutorialQuestEventTiming[] {
					TutorialQuestEventTiming.Invalid,
					TutorialQuestEventTiming.Quest3_Battle3_2,
				}
			);
			dictionary.Add(
				TutorialQuestEventTiming.Quest3_Battle4,
				new TutorialQuestEventTiming[] {
					TutorialQuestEventTiming.Invalid,
					TutorialQuestEventTiming.Quest3_Battle4_2,
				}
			);

			dictionary.Add(
				TutorialQuestEventTiming.QuestOrb_Battle6,
				new TutorialQuestEventTiming[] {
					TutorialQuestEventTiming.Invalid,
					TutorialQuestEventTiming.QuestOrb_Battle6_2,
					TutorialQuestEventTiming.QuestOrb_Battle6_3,
					TutorialQuestEventTiming.QuestOrb_Battle6_4,
					TutorialQuestEventTiming.QuestOrb_Battle6_5,
				}
			);

			_playerUpdateTimings = dictionary;
		}

		// timings
		var timing = getCurrentEncounterTiming();
		TutorialQuestEventTiming[] timings = null;
		// Indexed by _playerUpdateCount, which is 0 before the first command, so slot 0 is
		// Invalid. Example: for QuestOrb_Battle6, count 1 gives _2, count 4 gives _5, and count 5
		// or more gives Invalid. The quest battles have only one step, at count 1.
		if(_playerUpdateTimings.TryGetValue(timing, out timings) && _playerUpdateCount < timings.Length) {
			return timings[_playerUpdateCount];
		}

		return TutorialQuestEventTiming.Invalid;
	}

	public bool limitUIs(TutorialQuestEventTiming timing, bool forced = false)
	{
		// Outside the opening and tutorials this does nothing and returns false.
		if(!isOpeningOrTutorial) {
			return false;
		}

		if(!forced && _processedTutorialTiming.Contains(timing)) {
			return false;
		}

		var uiLimits = SingletonGameObject<DataManager>.instance.tutorialDungeonUILimits;
		TutorialDungeonUILimitMasterData data = null;
		if(uiLimits.TryGetValue(timing, out data)) {
			_buttons.fight.interactable = data.fight;
			_buttons.magic.interactable = data.magic;
			_buttons.item.interactable = data.item;
			// Escape is always locked while limits apply; only unlimitUIs enables it again.
			_buttons.escape.interactable = false;

			limitItemExclusive(data.itemKey);

			// Returns true only when master data exists for the timing; otherwise the buttons keep
			// their current state.
			return true;
		}

		return false;

	}

	public void unlimitUIs()
	{
		_buttons.fight.interactable = true;
		_buttons.magic.interactable = true;
		_buttons.item.interactable = true;
		_buttons.escape.interactable = true;
	
		unlimitItems();
	}

	private void limitItemExclusive(string key)
	{
		if(string.IsNullOrEmpty(key)) {
			unlimitItems();
			return;
		}

		foreach(var battleItemData in _itemView.scrollView.dataList) {
			// Only cells whose item key matches stay available, and updateContents redraws the
			// list.
			battleItemData.available = (battleItemData.item.key == key);
		}
		_itemView.scrollView.updateContents();
	}

	private void unlimitItems()
	{
		foreach(var battleItemData in _itemView.scrollView.dataList) {
			battleItemData.available = true;
		}
		_itemView.scrollView.updateContents();
	}

		#region Public Methods

	/// <summary>
	/// たたかうボタン.
	/// </summary>
	public void onClickFight()
	{
		// Button presses are ignored while the content stack is animating a push or pop.
		if(_content.isInTransition) {
			return;
		}

		_fsm.currentState.onClickFight();
	}

	/// <summary>
	/// まほうボタン.
	/// </summary>
	public void onClickMagic()
	{
		if(_content.isInTransition) {
			return;
		}

		_fsm.currentState.onClickMagic();
	}

	/// <summary>
	/// どうぐボタン.
	/// </summary>
	public void onClickItem()
	{
		if(_content.isInTransition) {
			return;
		}

		// The sound and the back button follow only when the push succeeds.
		if(_content.push(_itemView.rectTransform, false)) {
			SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Decide);
			_backButton.open(false);
		}
	}

	/// <summary>
	/// にげるボタン.
	/// </summary>
	public void onClickEscape()
	{
		if(uiRoot.hasDialogs) {
			return;
		}
		if(_content.isInTransition) {
			return;
		}
		if(_fsm.currentKey != (int)State.PlayerAction) {
			return;
		}

		// The escape is refused in the opening and tutorials, with the unavailable sound.
		if(isOpeningOrTutorial) {
			SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Unavailable);
			return;
		}

		SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Decide);

		var dialog = uiRoot.createDialog<EscapeDialog>(ResourcePath.Dialog.EscapeDialog);
		dialog.actionOnYes += () => {
			// The state change and the escape task wait until the confirmation dialog has closed.
			dialog.actionOnClosed += () => {
				_fsm.changeState((int)State.None, true);
				_taskQueue.add(createEscapeTask(true));
			};
			return true;
		};
	}

	/// <summary>
	/// もどるボタン.
	/// </summary>
	public void onClickBack()
	{
		if(_fsm.currentKey != (int)State.PlayerAction) {
			return;
		}
		if(_content.isInTransition) {
			return;
		}

		// The command view at the bottom of the stack is never popped.
		if(_content.count > 1) {
			SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Cancel);
			_content.pop(false);
			if(_content.current == _commandView) {
				_backButton.close(false);
			}
		}
	}

	/// <summary>
	/// スキップボタン.
	/// </summary>
	public void onClickSkipEvent()
	{
		var state = _fsm.currentState;
		if(state != null) {
			state.onClickSkipEvent();
		}
	}

		/// <summary>
		/// 戦闘シーンの幅を取得.
		/// </summary>
		/// <returns>The battle screen width.</returns>
		public float getBattleScreenWidth()
	{
		// The battle width is capped at a 2:3 frame. When the aspect is above 2/3 it is 2 ×
		// orthographicSize × 2/3, e.g. orthographicSize 5 on a 16:9 landscape screen gives 6.67.
		// Narrower screens use the camera's full width.
		if(mainCamera.aspect > (2.0f / 3.0f)) {
			return 2.0f * mainCamera.orthographicSize * (2.0f / 3.0f);
		}

		return 2.0f * CameraExtension.calcOrthographicWidthHalf(mainCamera);
	}

	/// <summary>
	/// フェードインを生成.
	/// </summary>
	/// <returns>The fade in task.</returns>
	public ITask createFadeInTask()
	{
		// The first delegate starts the fade and the second repeats until it stops. This one plays
		// false; createFadeOutTask plays true.
		return new Task(() => {
			_battleFadeScreen.play(false, true);
		}, () => {
			return _battleFadeScreen.isPlaying ? TaskResult.ContinueSameFrame : TaskResult.End;
		});
	}

	/// <summary>
	/// フェードアウトを生成.
	/// </summary>
	/// <returns>The fade out task.</returns>
	public ITask createFadeOutTask()
	{
		return new Task(() => {
			_battleFadeScreen.play(true, true);
		}, () => {
			return _battleFadeScreen.isPlaying ? TaskResult.ContinueSameFrame : TaskResult.End;
		});
	}

	/// <summary>
	/// エフェクトを指定キャラクターと動機して表示.
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="character">Character.</param>
	public AnimatorEffect addEffect(ResourcePath.Effect key, AbstractBattleCharacter character)
	{
		if(character == null) {
			return null;
		}

		string path = ResourcePath.getPath(key);

		var effect = SingletonGameObject<ResourceManager>.instance.instantiate<AnimatorEffect>(path, true);

		effect.transform.SetParent(_effectsRoot, false);
		// Effects are parented to the effects root and placed at the character's effect root
		// position.
		effect.transform.position = character.effectRootPosition;

		// Keys without a mapped sound play none.
		ResourcePath.SE? se = SETypeUtil.getEffectSE(key);
		if(se != null) {
			SingletonGameObject<SoundManager>.instance.playSE((ResourcePath.SE)se);
		}

		return effect;
	}

	/// <summary>
	/// ヒットエフェクトを指定キャラクターと動機して表示.
	/// </summary>
	/// <returns>The hit effect.</returns>
	/// <param name="character">Character.</param>
	/// <param name="result">Result.</param>
	public AnimatorEffect addHitEffect(AbstractBattleCharacter character, DamageResult result)
	{
		// Any hit on an enemy uses Hit_Enemy. Hits on others use Hit_Critical when
		// result.effective is set and Hit_Normal otherwise.
		if(character is EnemyBattleCharacter) {
			return addEffect(ResourcePath.Effect.Hit_Enemy, character);
		}
		if(result.effective) {
			return addEffect(ResourcePath.Effect.Hit_Critical, character);
		}
		return addEffect(ResourcePath.Effect.Hit_Normal, character);
	}

	/// <summary>
	/// バル－ンを生成.
	/// </summary>
	/// <returns>The ballon.</returns>
	/// <param name="type">Type.</param>
	public Balloon addBalloon(Character character, EmotionType type)
	{
		if(character == null) {
			return null;
		}

		Balloon balloon = Instantiate(_balloonPrefab);
		balloon.transform.SetParent(uiRoot.uiEffectRoot, false);
		balloon.setup(type);
		balloon.target = character;

		// 向き補正
		if(character.transform.lossyScale.x < 0) {
			var scale = balloon.transform.localScale;
			scale.x *= -1;
			balloon.transform.localScale = scale;
		}

		return balloon;
	}

	/// <summary>
	/// UI用エフェクトを追加.
	/// </summary>
	/// <returns>The ui effect.</returns>
	/// <param name="original">Original.</param>
	/// <param name="position">Position.</param>
	/// <typeparam name="UIEffect">The 1st type parameter.</typeparam>
	public UIEffect addUIEffect<UIEffect>(UIEffect original, Vector2 position) where UIEffect : AbstractUIEffect
	{
		if(original == null) {
			return default(UIEffect);
		}

		var effect = Instantiate(original);
		effect.transform.SetParent(uiRoot.uiEffectRoot, false);
		// The world point is converted to screen coordinates before being set as the UI effect's
		// position.
		effect.transform.position = mainCamera.WorldToScreenPoint(position);
	
		return effect;
	}

	/// <summary>
	/// ダメージ数喉を表示.
	/// </summary>
	/// <returns>The damage number effect.</returns>
	/// <param name="character">Character.</param>
	/// <param name="result">Result.</param>
	public DamageNumberEffect addDamageEffect(AbstractBattleCharacter character, DamageResult result)
	{
		// The damage sound is chosen by result.effective. It plays even for a character type that
		// neither branch below handles, which then returns null.
		if(result.effective) {
			SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Battle_Damage_Critical);
		}
		else {
			SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Battle_Damage);
		}

		if(character is PlayerBattleCharacter) {
			return addPlayerDamageEffect(character as PlayerBattleCharacter, result);
		}
		if(character is EnemyBattleCharacter) {
			return addEnemyDamageEffect(character as EnemyBattleCharacter, result);
		}
		return null;
	}

	public DamageNumberEffect addPlayerDamageEffect(PlayerBattleCharacter player, DamageResult result)
	{
		// Damage numbers are anchored at the character's transform, while heal numbers use its
		// effect root position.
		var effect = addUIEffect(_damageEffect, player.transform.position);
		effect.setup(result);

		return effect;
	}

	public DamageNumberEffect addEnemyDamageEffect(EnemyBattleCharacter enemy, DamageResult result)
	{
		var effect = addUIEffect(_damageEffect, enemy.transform.position);
		effect.setup(result);

		return effect;
	}

	/// <summary>
	/// 回復量表示.
	/// </summary>
	/// <returns>The heal number effect.</returns>
	/// <param name="character">Character.</param>
	/// <param name="value">Value.</param>
	public AbstractNumberEffect addHealEffect(AbstractBattleCharacter character, uint value)
	{
		var effect = addUIEffect(_healEffect, character.effectRootPosition);
		effect.setup(value);

		return effect;
	}


	public AbstractNumberEffect addBuffEffect(AbstractBattleCharacter character, uint value)
	{
		return null;
	}

	public AbstractNumberEffect addDebuffEffect(AbstractBattleCharacter character, uint value)
	{
		return null;
	}


	/// <summary>
	/// カットインを追加.
	/// </summary>
	/// <returns>The cut in.</returns>
	/// <typeparam name="CutIn">The 1st type parameter.</typeparam>
	public CutIn addCutIn<CutIn>(CutIn original) where CutIn : AbstractCutIn
	{
		if(original == null) {
			return default(CutIn);
		}

		var cutIn = Instantiate(original);
		cutIn.transform.SetParent(uiRoot.cutInRoot, false);

		return cutIn;
	}

	public CutIn addCutIn<CutIn>(ResourcePath.CutIn key) where CutIn : AbstractCutIn
	{
		string path = ResourcePath.getPath(key);
		// Loads the prefab by key and then instantiates it through the overload above, which
		// returns null when the load gives nothing.
		var original = SingletonGameObject<ResourceManager>.instance.load<CutIn>(path, true);
		return addCutIn(original);
	}

	public SimpleTextCutIn addActionNameCutIn(string name)
	{
		var cutIn = addCutIn<SimpleTextCutIn>(ResourcePath.CutIn.ActionName);
		// The text is set directly on the returned cut-in.
		cutIn.text.text = name;
		return cutIn;
	}

	public ITask createLuckyCutInTask(AbstractBattleCharacter character)
	{
		// Only the player gets the lucky cut-ins; for anyone else this returns null.
		if(character != _playerBattleCharacter) {
			return null;
		}

		var tasks = new TaskQueue();
		tasks.add(() => {
			SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Battle_Lucky);

			var luckyCutIn = addCutIn<SimpleCutIn>(ResourcePath.CutIn.Lucky);
			// The information cut-in is queued behind the wait for the lucky cut-in.
			tasks.addWaitForDestroy(luckyCutIn);

			tasks.add(() => {
				var informationCutIn = addCutIn<SimpleCutIn>(ResourcePath.CutIn.LuckyInformation);
				tasks.addWaitForDestroy(informationCutIn);
			});
		});

		return tasks;
	}

	public void refreshAccessory()
	{
		var accessories = new List<AbstractAccessoryItem>();

		foreach(var battleItemData in _itemView.scrollView.dataList) {
			var accessory = battleItemData.battleItem as AbstractAccessoryItem;
			// Re-applies each accessory's effect to the player. Those whose addAccessoryEffect
			// returns true and that still have an enabled effect count as newly active.
			if(accessory != null && _playerBattleCharacter.addAccessoryEffect(accessory.associatedEffect)) {
				accessories.Add(accessory);
			}
		}

		accessories.RemoveAll(
			(accessory) => {
				return !accessory.hasEnabledEffect;
			}
		);
		if(0 < accessories.Count) {
			SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Battle_Buff);

			// 最初の発動装備品
			var accessory = accessories[0];
			// 発動した防具ゲット
			var locale = SingletonGameObject<DataManager>.instance.locale;
			string title = locale.information.getTextOrEmpty("affect_accessory_title");
			var args = new Dictionary<string, object>();
			args.Add("name", accessory.master.nameWithLevel);
			string message = StringExtension.formatByName(locale.information.getTextOrEmpty("affect_accessory_message"), args);

			var dialog = uiRoot.showInformation(title, message);
			// The dialog wait goes on the scene queue, so states waiting on hasTasks hold until it
			// is closed.
			_taskQueue.addWaitForDestroy(dialog);
		}
	}

	/// <summary>
	/// イベント背景を設定.
	/// </summary>
	/// <param name="sprite">Sprite.</param>
	public void setEventBackground(string sprite)
	{
		// The name is resolved through getBackgroundSprite, and an empty name disables the
		// renderer.
		setEventBackground(getBackgroundSprite(sprite));
	}

	/// <summary>
	/// イベント背景を設定.
	/// </summary>
	/// <param name="sprite">Sprite.</param>
	public void setEventBackground(Sprite sprite)
	{
		_eventBackground.sprite = sprite;
		_eventBackground.enabled = (sprite != null);
	}

	/// <summary>
	/// イベント前景を設定.
	/// </summary>
	/// <param name="sprite">Sprite.</param>
	public void setEventForeground(string sprite)
	{
		setEventForeground(getBackgroundSprite(sprite));
	}

	/// <summary>
	/// イベント前景を設定.
	/// </summary>
	/// <param name="sprite">Sprite.</param>
	public void setEventForeground(Sprite sprite)
	{
		_eventForeground.sprite = sprite;
		_eventForeground.enabled = (sprite != null);
	}

	/// <summary>
	/// イベント用のBGMを設定.
	/// </summary>
	/// <param name="bgm">Bgm.</param>
	public void changeEventBGM(BGMType bgm)
	{
		// Takes effect at the next applyEventBGM call, which Update makes every frame.
		_eventBGM = bgm;
	}

	/// <summary>
	/// スポーンのスキップを設定.
	/// </summary>
	/// <param name="skip">If set to <c>true</c> skip.</param>
	public void setSkipSpawnEnemy(bool skip)
	{
		_skipSpawnEnemy = skip;
	}

	/// <summary>
	/// 指定キャラが前の人か.
	/// </summary>
	/// <returns><c>true</c>, if forwardEventCharacter was ised, <c>false</c> otherwise.</returns>
	/// <param name="character">Character.</param>
	public bool isForwardEventCharacter(EventCharacter character)
	{
		// Returns true for any character that is not in a back slot, including null or characters
		// held in no slot.
		if(_eventCharacterLeft2 == character) {
			return false;
		}
		if(_eventCharacterRight2 == character) {
			return false;
		}

		return true;
	}

	/// <summary>
	/// 各キャラと位置を取得する.
	/// 離れていく人の位置は変わらない.
	/// </summary>
	/// <returns>The event character position x.</returns>
	/// <param name="character">Character.</param>
	public float? getEventCharacterPositionX(EventCharacter character)
	{
		if(character == null) {
			return null;
		}

		Transform positionRoot = null;

		if(_eventCharacterLeft1 == character) {
			// The front character stands at the side spawn point when alone and moves to the
			// forward root when it has a partner.
			if(_eventCharacterLeft2 == null) {
				return getLeftSpawnPositionX();
			}
			else {
				positionRoot = _eventLeftForwardRoot;
			}
		}
		else if(_eventCharacterLeft2 == character) {
			positionRoot = _eventLeftBackwardRoot;
		}
		else if(_eventCharacterRight1 == character) {
			if(_eventCharacterRight2 == null) {
				return getRightSpawnPositionX();
			}
			else {
				positionRoot = _eventRightForwardRoot;
			}
		}
		else if(_eventCharacterRight2 == character) {
			positionRoot = _eventRightBackwardRoot;
		}

		if(positionRoot != null) {
			// Root positions are offsets from the view centre, like the spawn positions.
			return getCenterPositionX() + positionRoot.position.x;
		}

		return null;
	}

	/// <summary>
	/// イベントキャラクターを表示.
	/// </summary>
	/// <returns>The event character.</returns>
	/// <param name="type">Type.</param>
	/// <param name="side">Side.</param>
	/// <param name="sprite">Sprite.</param>
	public EventCharacter appearEventCharacter(EventCharacterType type, Side side, string sprite)
	{
		// 既存
		EventCharacter character = getEventCharacter(type);
		// An existing character of that type is returned unchanged; no second copy is made.
		if(character != null) {
			return character;
		}

		character = instantiateEventCharacter(type, side, sprite);
		if(character == null) {
			return null;
		}

		// Appears directly at the screen-edge point, 0.9 widths from centre, instead of its slot
		// position.
		float positionX = getEventCharacterAppearPositionX(side);
		Vector3 position = character.transform.position;
		position.x = positionX;
		character.transform.position = position;

		return character;
	}

	/// <summary>
	/// イベントキャラクターの登場をキューイング.
	/// </summary>
	/// <returns>The event character.</returns>
	/// <param name="type">Type.</param>
	/// <param name="side">Side.</param>
	public EventCharacter enterEventCharacter(EventCharacterType type, Side side, string sprite, bool skipAnimation)
	{
		// 既存
		EventCharacter character = getEventCharacter(type);
		if(character != null) {
			return character;
		}

		character = instantiateEventCharacter(type, side, sprite);
		if(character == null) {
			return null;
		}

		// Marks the side so a second arrival this frame snaps this character back at once.
		if(side == Side.Left) {
			_enteredCharacterLeftOnCurrentFrame = true;
		}
		else {
			_enteredCharacterRightOnCurrentFrame = true;
		}

		// Without skipAnimation the entry animation is triggered. The character keeps the slot
		// position given by instantiateEventCharacter.
		if(!skipAnimation) {
			character.toEnterParameter = true;
		}

		return character;
	}

	/// <summary>
	/// イベントキャラクターの退場をキューイング. 存在する場合のみ！
	/// </summary>
	/// <returns>The event character.</returns>
	/// <param name="type">Type.</param>
	public EventCharacter exitEventCharacter(EventCharacterType type)
	{
		EventCharacter character = getEventCharacter(type);
		if(character == null) {
			return null;
		}

		// The slots are cleared now while the character plays out its exit, so later lookups no
		// longer find it.
		character.destroyAfterExit();

		removeEventCharacter(character);

		return character;
	}

	/// <summary>
	/// 逃げる演出を開始. 存在する場合のみ！
	/// </summary>
	/// <returns>The event character.</returns>
	/// <param name="type">Type.</param>
	public EventCharacter escapeEventCharacter(EventCharacterType type)
	{
		EventCharacter character = getEventCharacter(type);
		if(character == null) {
			return null;
		}

		character.destroyAfterEscape();

		removeEventCharacter(character);

		return character;
	}

	/// <summary>
	/// 指定キャラを取得.
	/// </summary>
	/// <returns>The event character.</returns>
	/// <param name="type">Type.</param>
	public EventCharacter getEventCharacter(EventCharacterType type)
	{
		// Slot order is tidied first, so the lookup and any following instantiate see filled front
		// slots.
		refreshEventCharacters();

		foreach(var character in eventCharacters) {
			if(character != null && character.data.type == type) {
				return character;
			}
		}

		return default(EventCharacter);
	}

	/// <summary>
	/// イベント表示を更新.
	/// </summary>
	public ITask resetEvent()
	{
		TaskQueue tasks = new TaskQueue();
		// Fade the event screen out, clear the objects, let the current state rebuild, then fade
		// back in.
		tasks.add(() => {
			_eventFadeScreen.play(false, true);
		});
		tasks.add(() => {
			return _eventFadeScreen.isPlaying ? TaskResult.ContinueSameFrame : TaskResult.End;
		});
		tasks.add(() => {
			clearEventObjects();

			_fsm.currentState.onResetEvent();

			_eventFadeScreen.play(true, true);
		});

		_taskQueue.add(tasks);

		// The returned task never reports End. An event queue holding it stalls until onResetEvent
		// in EventState or EndingState clears that queue.
		return new Task(() => {
			return TaskResult.Continue;
		});
	}

	public ITask pushStoryViewTask()
	{
		return new Task(
			() => {
				_content.push(_storyView.rectTransform);
				_backButton.close();

				setInteractable(true);
			},
			() => {
				// Polls until the content push has finished.
				return _content.isInTransition ? TaskResult.ContinueSameFrame : TaskResult.End;
			}
		);
	}

	public ITask popStoryViewTask()
	{
		return new Task(
			() => {
				// The item list is repositioned only when the story view was actually removed.
				if(popStoryView()) {
					_itemView.scrollView.reposition();
				}

				setInteractable(false);
			},
			() => {
				return _content.isInTransition ? TaskResult.ContinueSameFrame : TaskResult.End;
			},
			() => {
				// The third delegate clears the story log.
				_storyView.clear();
			}
		);
	}

	public ITask addStory(StoryCell.Data data, bool immediate = true)
	{
		// Adds the line at once and returns null when immediate is set or the story view already
		// shows; otherwise returns a task that pushes the view first.
		if(immediate || _content.current == _storyView.rectTransform) {
			SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Character_Talk);
			_storyView.addData(data);
			return null;
		}

		TaskQueue tasks = new TaskQueue();
		tasks.add(pushStoryViewTask());
		tasks.add(() => {
			SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Character_Talk);
			_storyView.addData(data);
		});
		return tasks;
	}

	/// <summary>
	/// 終了時のイベントを設定.
	/// </summary>
	/// <param name="key">Key.</param>
	public void setEndingEvent(string key)
	{
		var events = SingletonGameObject<DataManager>.instance.events;

		QuestEventData data = null;
		if(events.TryGetValue(key, out data)) {
			// The second argument true is used for the ending event; EventState and initEvents
			// build theirs without it.
			_endingEvent = new QuestEvent(data, true);
		}
		else {
			DebugUtil.assert(false, "Ending Event is not found: " + key);
		}
	}

	/// <summary>
	/// チュートリアル用のプレイヤーの登場.
	/// </summary>
	/// <returns>The player battle character on tutorial.</returns>
	public ITask appearPlayerBattleCharacterOnTutorial()
	{
		// The camera is released so the view stays still while the player walks in from the left
		// edge, and it is reattached once the player is idle.
		_dungeonCamera.target = null;

		var character = _playerBattleCharacter;

		float appearPositionX = getEventCharacterAppearPositionX(Side.Left);
		Vector3 position = character.transform.position;
		position.x = appearPositionX;
		character.transform.position = position;

		float spawnPositionX = getPlayerSpawnPositionX();
		character.walkTo(spawnPositionX);

		TaskQueue tasks = new TaskQueue();

		tasks.add(character.createWaitForIdleStateTask());

		tasks.add(() => {
			_dungeonCamera.target = character.cameraLookTarget;
		});

		return tasks;
	}

	/// <summary>
	/// 宝箱の内容設定.
	/// </summary>
	/// <param name="content">Content.</param>
	public void setNextTreasure(ItemData content)
	{
		_tutorialTreasureContent = content;
	}

	public void setCurrentEvent(QuestEventData data)
	{
		// A null argument is ignored, so an event already waiting stays.
		if(data != null) {
			_currentEvent = new QuestEvent(data);
		}
	}


		#endregion
		/// <summary>
		/// ステートの基底.
		/// </summary>
		private abstract class AbstractState : global::AbstractState<DungeonScene>
	{
		/// <summary>
		/// ダンジョンプレイデータ.
		/// </summary>
		/// <value>The dungeon play data.</value>
		protected DungeonPlayData dungeonPlayData
		{
			get { return SingletonGameObject<DataManager>.instance.dungeonPlayData; }
		}

		public void next(State key)
		{
			// A request for the current state is ignored. PlayerUpdateState and EnemyActionState
			// rely on this when they pass their own state as nextTutorial's fallback.
			if(owner._fsm.currentKey == (int)key) {
				return;
			}
			base.next((int)key);
		}

		/// <summary>
		/// アイテムセルの決定を通知.
		/// </summary>
		/// <param name="cell">Cell.</param>
		public virtual void onDecideItem(BattleItemCell cell)
		{
		}

		/// <summary>
		/// 攻撃リクエスト.
		/// </summary>
		public virtual void onClickFight()
		{
		}

		public virtual void onClickMagic()
		{
		}

		/// <summary>
		/// スキップリクエスト.
		/// </summary>
		public virtual void onClickSkipEvent()
		{
		}

		/// <summary>
		/// イベント再描画リクエスト.
		/// </summary>
		public virtual void onResetEvent()
		{
		}

		/// <summary>
		/// 現在のクエストを完了したことにして次のラウンドへ進める.
		/// </summary>
		protected virtual void processPostRound()
		{
			// データ
			QuestData quest = owner.param.quest;
			uint progress = dungeonPlayData.progress;

			// クリア済み
			if(progress >= quest.steps) {
				// With the quest already cleared, progress is left unchanged.
				return;
			}

			dungeonPlayData.progress++;

			// 最後のクエストだったのでイベントは無し
			if(progress + 1 >= quest.steps) {
				return;
			}

			// イベント進行
			var round = quest.rounds[(int)progress];
			processPostEvent(round);
		}

		/// <summary>
		/// クエストラウンドの後イベントを進行.
		/// </summary>
		/// <returns><c>true</c>, if post event was processed, <c>false</c> otherwise.</returns>
		/// <param name="data">Data.</param>
		protected virtual bool processPostEvent(QuestRoundData data)
		{
			// データ
			if(data == null) {
				return false;
			}

			// post event
			var postEvent = data.postEvent;
			if(postEvent != null) {
				owner._currentEvent = new QuestEvent(postEvent);
				next(State.SwitchToEvent);
				return true;
			}

			return false;
		}

		/// <summary>
		/// チュートリアルパートが無ければ次のステートへ.
		/// </summary>
		/// <returns><c>true</c>パートはあるが、次のフレームへ,<c>false</c>パートは無し.</returns>
		/// <param name="timing">Timing.</param>
		/// <param name="nextState">Next state.</param>
		protected virtual bool nextTutorial(TutorialQuestEventTiming timing, State nextState, bool forced = false)
		{
			// 開始時以外でNoneタイミングならそのまま次へ.
			if(timing == TutorialQuestEventTiming.Invalid) {
				// No timing means no tutorial; just go on.
				next(nextState);
				return false;
			}

			// チュートリアル表示済み.
			if(!forced && owner._processedTutorialTiming.Contains(timing)) {
				next(nextState);
				return false;
			}

			// UI操作
			owner.limitUIs(timing, forced);

			var tutorialEvents = SingletonGameObject<DataManager>.instance.tutorialQuestEvents;
			TutorialQuestEventData data = null;
			if(tutorialEvents.TryGetValue(timing, out data)) {
				var tutorialEvent = new TutorialQuestEvent(data);
				tutorialEvent.preprocess();

				// The Tutorial state is entered only when preprocess leaves work to do. The timing
				// is recorded either way, and true is returned whenever data was found.
				if(!tutorialEvent.isDone) {
					owner._currentTutorial = tutorialEvent;
					owner._stateAfterTutorial = nextState;
					next(State.Tutorial);
				}

				owner._processedTutorialTiming.Add(timing);

				// Tutorialステート移行済み.
				return true;
			}

			// tutorial not found.
			next(nextState);
			return false;
		}
	}

	class NoneState : AbstractState
	{
	}

	class StartState : AbstractState
	{
		public override void enter()
		{
			// Passes _skipSpawnEnemy as the activate flag. When skipping, the enemy appears at
			// once at the encounter position; otherwise it waits ahead, hidden until MoveState.
			owner.spawnNext(owner._skipSpawnEnemy);

			// A zero wait defers the rest of the start-up to the scene queue.
			owner._taskQueue.addWait(0);
			owner._taskQueue.add(() => {
				if(owner._skipSpawnEnemy) {
					next(State.Move);
				}
				else {
					// Walking toward infinity keeps the player moving until MoveState gives a real
					// target.
					owner.playerBattleCharacter.walkTo(float.PositiveInfinity);

					// 自機の歩くアニメーションを見せるためにインターバル
					owner._taskQueue.addWait(1f);

					owner._taskQueue.add(() => {
						next(State.Move);
					});
				}
			});
		}

		public override void update()
		{
		}

		public override void exit()
		{
		}
	}

	class MoveState : AbstractState
	{
		public override void enter()
		{
			// ラウンド取得
			QuestData quest = owner.param.quest;
			DungeonPlayData playData = SingletonGameObject<DataManager>.instance.dungeonPlayData;
			uint progress = playData.progress;
			uint steps = quest.steps;

			// PlayerUpdateのカウントをリセット
			owner._playerUpdateCount = 0;

			// 踏破
			if(progress >= steps) {
				// With every round done, leave through Exit.
				next(State.Exit);
				return;
			}

			// The save is written only after progress has moved past the starting point, so a
			// resumed run does not write again at once.
			if(progress != owner._progressOnStart) {
				owner.saveDungeon();
			}

			var round = quest.rounds[(int)progress];
			bool isLast = (progress + 1 >= steps);
			bool startBattle = true;

			// 戦闘BGM
			if(round.bgm != BGMType.Invalid) {
				// A round with its own track replaces the base track through changeBGM.
				owner.changeBGM(round.bgm);
			}

			// ラウンド前イベント.
			// プロセスから再開した場合は再生しない.
			if(!owner._finishedPreEvent && progress > owner._progressOnStart) {
				QuestEventData preEvent = round.preEvent;
				if(preEvent != null) {
					owner._currentEvent = new QuestEvent(preEvent);	// イベント保存
					owner._finishedPreEvent = true;
					next(State.SwitchToEvent);
					return;
				}
			}
			else {
				owner._finishedPreEvent = false;
			}

			// スポーン
			owner.spawnNext(true);

			// エンカウントをスキップ
			if(owner._skipSpawnEnemy) {
				// The skip flag is consumed here; the enemy already stands at the encounter
				// position, so no walk is started.
				owner._skipSpawnEnemy = false;
				startBattle = false;
			}

			// The opening shows no round or boss cut-ins.
			if(!owner.isOpening) {
				// ボス戦演出
				if(isLast) {
					owner._taskQueue.add(() => {
						SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Battle_Boss_Appear);

						var cutIn = owner.addCutIn<SimpleCutIn>(ResourcePath.CutIn.QuestBoss);
						owner._taskQueue.addWaitForDestroy(cutIn);
					});
				}
				// ○○回戦
				else {
					owner._taskQueue.add(() => {
						var cutIn = owner.addCutIn<QuestRoundCutIn>(ResourcePath.CutIn.QuestRound);
						// Rounds are shown one-based: progress 0 of 3 steps is displayed as round
						// 1 of 3.
						cutIn.setup(progress + 1, steps);
						owner._taskQueue.addWaitForDestroy(cutIn);
					});
				}
			}

			// 歩き開始
			if(startBattle) {
				var player = owner.playerBattleCharacter;
				// Example: next spawn at 7.8 and an encounter distance of 4 make the player walk
				// to 3.8.
				player.walkTo(owner.getNextEnemySpawnPositionX() - owner.calcEncounterDistance());
				owner._taskQueue.add(owner.playerBattleCharacter.createWaitForIdleStateTask());
			}
		}

		public override void update()
		{
			// 待機状態に入るまで待つ
			if(owner._taskQueue.hasTasks) {
				return;
			}

			// 宝箱ならそのままプレイヤーアップデートステートへ
			if(owner.enemyBattleCharacter != null) {
				// An enemy leads to Encounter. A chest leads to PlayerUpdate, which sends a
				// fight-free round on to Treasure.
				next(State.Encounter);
			}
			else {
				next(State.PlayerUpdate);
			}
		}

		public override void exit()
		{
		}
	}

	class TreasureState : AbstractState
	{
		public override void enter()
		{
			// 宝箱だったら.
			if(owner._treasure != null) {

				// The shake runs only when a chest exists; the item draw below happens either way.
				SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Battle_Treasure);

				owner._treasure.toShakeParameter = true;
				owner._taskQueue.add(owner._treasure.createWaitForNormalAnimationTask());
			}

			owner._taskQueue.add(() => {
				QuestData quest = owner.param.quest;

				ItemData obtainedItem = null;
				if(owner.isOpeningOrTutorial) {
					// In the opening and tutorials a preset item wins, and it is used once.
					obtainedItem = owner._tutorialTreasureContent;
					owner._tutorialTreasureContent = null;
				}
				if(obtainedItem == null) {
					// Without a preset item, one is drawn at random; a null draw shows the
					// empty-treasure notice instead.
					obtainedItem = quest.nextRandomItem();
				}
				if(obtainedItem != null) {
					owner.addNewItem(obtainedItem);

					var dialog = owner.uiRoot.createDialog<ItemDetailDialog>(ResourcePath.Dialog.ItemDetailDialog);
					dialog.setup(obtainedItem);
					owner._taskQueue.addWaitForDestroy(dialog);
				}
				else {
					var locale = SingletonGameObject<DataManager>.instance.locale;
					string title = locale.information.getTextOrEmpty("empty_treasure_title");
					string message = locale.information.getTextOrEmpty("empty_treasure_message");
					var dialog = owner.uiRoot.showInformation(title, message);

					owner._taskQueue.addWaitForDestroy(dialog);
				}

				owner._taskQueue.add(() => {
					owner.refreshAccessory();

					if(owner._treasure != null) {
						// The chest plays its exit and the reference is cleared, so the next
						// spawnNext creates a new enemy or chest.
						owner._treasure.toExitParameter = true;
						owner._taskQueue.add(owner._treasure.createWaitForEndOfUniqueAnimationTask());
						owner._treasure = null;
					}
				});
			});
		}

		public override void update()
		{
			// 待機状態に入るまで待つ
			if(owner._taskQueue.hasTasks) {
				return;
			}

			// The win timing is read before processPostRound, because the progress increment
			// changes the encounter timing it is derived from.
			var nextTutorialTiming = owner.getCurrentWinTiming();

			processPostRound();

			// processPostRound may already have chosen SwitchToEvent, and the tutorial then leads
			// there instead of to Move.
			if(!hasNextKey) {
				nextTutorial(nextTutorialTiming, State.Move);
			}
			else {
				nextTutorial(nextTutorialTiming, (State)nextKey);
			}
		}

		public override void exit()
		{
		}
	}

	class EncounterState : AbstractState
	{
		public override void enter()
		{
			// The enemy status panel is bound before any tutorial shows.
			owner._enemyStatus.enemy = owner.enemyBattleCharacter;
			nextTutorial(owner.getCurrentEncounterTiming(), State.PlayerUpdate);
		}

		public override void update()
		{
		}

		public override void exit()
		{
		}
	}

	class PlayerUpdateState : AbstractState
	{

		public override void enter()
		{
			// Names its own state as the fallback, which next ignores, so this returns true only
			// when tutorial data exists. After a tutorial, TutorialState returns here; the timing
			// is then recorded, so this check is false and the count task is queued.
			if(nextTutorial(owner.getCurrentPlayerUpdateTiming(), State.PlayerUpdate)) {
				return;
			}

			// Per-turn player updates run as a task, and update waits for them before deciding.
			owner._taskQueue.add(owner.playerBattleCharacter.createTaskOnUpdateCount());
		}

		public override void update()
		{
			// UpdateCount待ち
			if(owner._taskQueue.hasTasks) {
				return;
			}

			// lose
			if(owner.playerBattleCharacter.alive == false) {
				next(State.Lose);
			}
			// battle
			else if(owner.enemyBattleCharacter != null) {
				next(State.PlayerAction);
			}
			// no battle
			else {
				// A round without an enemy shows its encounter tutorial, if any, before the
				// treasure.
				nextTutorial(owner.getCurrentEncounterTiming(), State.Treasure);
			}
		}

		public override void exit()
		{
		}
	}

	class PlayerActionState : AbstractState
	{

		public override void enter()
		{
			// Counts command phases for getCurrentPlayerUpdateTiming.
			owner._playerUpdateCount++;

			// The story view is popped before commands are enabled.
			owner._taskQueue.add(owner.popStoryViewTask());
			owner._taskQueue.add(() => {
				owner.setInteractable(true);
			});
		}

		public override void update()
		{
		}

		public override void exit()
		{
			// Leaving the command phase always turns interaction off.
			owner.setInteractable(false);
		}

		public override void onDecideItem(BattleItemCell cell)
		{
			// Ignored when a state change is pending, an item is already in use or a dialog is
			// open.
			if(hasNextKey) {
				return;
			}
			if(owner._selectedItem != null) {
				return;
			}
			if(owner.uiRoot.hasDialogs) {
				return;
			}

			AbstractItem item = cell.battleItem;
			DebugUtil.assert(item != null, "item is null.");

			// 発動できない.
			if(!item.available) {
				// An item that cannot be used only plays the unavailable sound.
				SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Unavailable);
				return;
			}

			PlayData play = SingletonGameObject<DataManager>.instance.playData;

			SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Decide);

			owner._selectedItem = item;
			owner._isRunOutSelectedItem = false;

			// 一時アイテム以外だったら消費処理
			if(!(item is AbstractTemporaryItem)) {
				// Consumables leave the bag now, before the effect plays; temporary items are not
				// removed here.
				play.itemsInBag.removeItemOne(cell.item);

				// ぜんぶ捨てたらリストから削除.
				if(AbstractItemLocalData.isRunOut(cell.item)) {
					owner._isRunOutSelectedItem = true;
					owner._itemView.scrollView.removeData(cell.data);
					owner.refreshView();
				}
			}

			// ItemEffectState takes the item from _selectedItem.
			next(State.ItemEffect);
		}

		public override void onClickFight()
		{
			if(hasNextKey) {
				return;
			}
			if(owner._selectedItem != null) {
				return;
			}
			if(owner.uiRoot.hasDialogs) {
				return;
			}

			SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Decide);

			// The opening fights without confirmation; elsewhere the change waits until the yes/no
			// dialog has closed.
			if(owner.isOpening) {
				next(State.PlayerFight);
			}
			else {
				// data
				var locale = SingletonGameObject<DataManager>.instance.locale;
				var title = locale.information.getTextOrEmpty("fight_confirm_title");
				var message = locale.information.getTextOrEmpty("fight_confirm_message");

				var dialog = owner.uiRoot.showYesNoDialog(title, message);
				dialog.actionOnYes += () => {
					dialog.actionOnClosed += () => {
						next(State.PlayerFight);
					};
					return true;
				};
			}
		}
	}

	/// <summary>
	/// たたかう選択時の処理.
	/// </summary>
	class PlayerFightState : AbstractState
	{
		public override void enter()
		{
			owner._taskQueue.add(owner.playerBattleCharacter.createWaitForNormalAnimationTask());

			// Waits for the enemy's normal animation only while it is alive.
			if(owner.enemyBattleCharacter.alive) {
				owner._taskQueue.add(owner.enemyBattleCharacter.createWaitForNormalAnimationTask());
			}

			owner._taskQueue.add(() => {
				// Triggers the player's miss-attack animation, then waits briefly before waiting
				// for its end or its hit.
				owner.playerBattleCharacter.toMissAttackParameter = true;
			});
			owner._taskQueue.addWait(0.1f);
			owner._taskQueue.add(owner.playerBattleCharacter.createWaitForNormalAnimationOrHitTask());

			// Only human enemies play an attacked reaction to the fight command.
			if(owner.enemyBattleCharacter.data.isHuman) {
				owner._taskQueue.add(owner.enemyBattleCharacter.createAttackedTask(null, 1, ElementType.None));
			}
			owner._taskQueue.add(owner.playerBattleCharacter.createWaitForNormalAnimationTask());
		}

		public override void update()
		{
			if(owner._taskQueue.hasTasks) {
				return;
			}

			next(State.EnemyUpdate);
		}

		public override void exit()
		{
		}
	}

	class ItemEffectState : AbstractState
	{
		public override void enter()
		{
			// items
			AbstractItem item = owner._selectedItem;
			// The selection is taken and cleared at once, so onDecideItem can accept a new item
			// later.
			bool isRunOutSelectedItem = owner._isRunOutSelectedItem;
			owner._selectedItem = null;
			owner._isRunOutSelectedItem = false;

			TaskQueue tasks = new TaskQueue();

			// 死亡待ちのためにビルドインで定義. ユーザーによるアイテムの発動後は生きているか不明なので。
			var enemy = owner.enemyBattleCharacter;

			// プレイヤーの自然治癒アニメーション待ち
			tasks.add(owner.playerBattleCharacter.createWaitForNormalAnimationTask());
			// エネミーが死んでなかったら自然治癒アニメーション待ち
			if(owner.enemyBattleCharacter.alive) {
				tasks.add(owner.enemyBattleCharacter.createWaitForNormalAnimationTask());
			}

			// フェードイン.
			tasks.add(owner.createFadeInTask());
			// カットイン.
			tasks.add(() => {
				owner.addActionNameCutIn(item.name);
			});
			// プレイヤー発動時のオーブ消耗.
			tasks.add(() => {
				uint[] neededOrbs = item.neededOrbs;
				// Orbs the item needs are removed before the throw; the orbs it grants are added
				// after its effect.
				owner.playerBattleCharacter.orbs.remove(neededOrbs);
			});
			// 投げる.
			tasks.add(owner.playerBattleCharacter.createThrowItemTask(item));
			// 発動
			tasks.add(item.createTaskOnUse());
			// ラストの場合はrunOut
			if(isRunOutSelectedItem) {
				// An emptied stack also runs the item's run-out task after the use task.
				tasks.add(item.createTaskOnRunOut());
			}

			// 即時, 状態更新.
			tasks.add(() => {
				owner.playerBattleCharacter.refresh();
			});
			// オーブ取得.
			tasks.add(() => {
				owner.playerBattleCharacter.orbs.add(item.orbs);
			});

			// インターバル
			tasks.addWait(0.5f);

			// アイテムに付与されたBuff演出
			tasks.add(() => {
				owner.refreshAccessory();
			});

			// プレイヤーの自然治癒アニメーション待ち
			tasks.add(owner.playerBattleCharacter.createWaitForNormalAnimationTask());

			tasks.add(() => {
				// 敵が残っていたらフェードアウト
				if(enemy.alive) {
					// Uses the enemy captured in enter, and fades back out only if it is still
					// alive when this step runs.
					tasks.add(owner.createFadeOutTask());
				}
			});

			// キューへ.
			owner._taskQueue.add(tasks);
		}

		public override void update()
		{
			if(owner._taskQueue.hasTasks) {
				return;
			}

			// enemyのリフレッシュ.
			ITask refreshEnemyTask = owner.createRefreshEnemiesTask();
			// 倒れていく演出を実行
			if(refreshEnemyTask != null) {
				// A defeated enemy's down sequence runs first. After it, the refresh returns null,
				// because the reference was cleared or a live next form took its place.
				owner._taskQueue.add(refreshEnemyTask);
				return;
			}

			// lose
			if(owner.playerBattleCharacter.alive == false) {
				next(State.Lose);
				return;
			}
			// battle
			else if(owner.enemyBattleCharacter != null) {
				// 敵の再生成演出を実行した場合はActを行わない
				owner._taskQueue.add(owner.playerBattleCharacter.createTaskOnAfterAct());
			}

			// The enemy turn follows, whether or not an enemy remains.
			next(State.EnemyUpdate);
		}

		public override void exit()
		{
		}
	}

	class EnemyUpdateState : AbstractState
	{
		public override void enter()
		{
			// 敵が生き残っている場合にアップデートメソッドを呼び出す
			if(owner.enemyBattleCharacter != null && owner.enemyBattleCharacter.alive) {
				// Only a live enemy runs its per-turn update.
				owner._taskQueue.add(owner.enemyBattleCharacter.createTaskOnUpdateCount());
			}
		}

		public override void update()
		{
			// UpdateCount呼び出し後にキューが溜まっていたら
			if(owner._taskQueue.hasTasks) {
				return;
			}

			// enemyのリフレッシュ.
			ITask refreshEnemyTask = owner.createRefreshEnemiesTask();
			// 倒れていく演出を実行
			if(refreshEnemyTask != null) {
				// Defeats from the enemy's own update run their down sequence before the action
				// phase.
				owner._taskQueue.add(refreshEnemyTask);
				return;
			}

			next(State.EnemyAction);
		}

		public override void exit()
		{
		}
	}

	class EnemyActionState : AbstractState
	{
		public override void enter()
		{
			// When the player is lucky, the enemy does not act this turn; update then goes on as
			// usual.
			if(owner.playerBattleCharacter.lucky) {
				return;
			}

			// 逃げるの場合はラウンドをそのままに.
			if(owner.enemyBattleCharacter != null && owner.enemyBattleCharacter.alive) {
				owner._taskQueue.add(owner.enemyBattleCharacter.createTaskOnAct());
			}
			else {
				// With no live enemy, the win tutorial is shown if any. The fallback is this same
				// state, which next ignores.
				nextTutorial(owner.getCurrentWinTiming(), State.EnemyAction);
			}
		}

		public override void update()
		{
			// Action呼び出し後に何かタスクが溜まっていたら
			if(owner._taskQueue.hasTasks) {
				return;
			}

			// enemyのリフレッシュ.
			ITask refreshEnemyTask = owner.createRefreshEnemiesTask();
			// 倒れていく演出を実行
			if(refreshEnemyTask != null) {
				owner._taskQueue.add(refreshEnemyTask);
				return;
			}

			// lose
			if(owner.playerBattleCharacter.alive == false) {
				next(State.Lose);
			}
			// battle
			else if(owner.enemyBattleCharacter != null) {
				next(State.PlayerUpdate);
			}
			// no battle
			else {
				// A pending state, such as Tutorial from enter, takes priority over advancing the
				// round.
				if(!hasNextKey) {
					// round増加してから.
					processPostRound();

					// processPostRound may have chosen SwitchToEvent for the round's post event.
					if(!hasNextKey) {
						next(State.Move);
					}
				}
			}
		}

		public override void exit()
		{
		}
	}

	class ExitState : AbstractState
	{
		public override void enter()
		{
			// The camera stops following, so the player walks out of view.
			owner._dungeonCamera.target = null;

			// スキップ
			if(owner._skipExit) {
				// After the final special boss, no walk-out; update moves on to Result at once.
				return;
			}

			// 通常退場
			owner.playerBattleCharacter.walkTo(owner.getPlayerExitPositionX());
			owner._taskQueue.add(owner.playerBattleCharacter.createWaitForIdleStateTask());
		}

		public override void update()
		{
			if(owner._taskQueue.hasTasks) {
				return;
			}

			next(State.Result);
		}

		public override void exit()
		{
		}
	}

	class ResultState : AbstractState
	{
		public override void enter()
		{
			// param
			QuestData quest = owner.param.quest;

			QuestResultDialog.Param param = new QuestResultDialog.Param();
			param.data = quest.master;

			// fanfare
			if(!owner._skipExit) {
				// Skipped after the final special boss, whose sequence has already faded to full
				// screen.
				SingletonGameObject<SoundManager>.instance.playBGM(BGMType.QuestCompleted);
			}

			// dialog
			var dialog = owner.uiRoot.createDialog<QuestResultDialog>(ResourcePath.Dialog.QuestResultDialog);
			dialog.setup(param);
			dialog.actionOnClosed += () => {
				// クエストラウンドに後イベントがあったら処理する.
				if(!processPostEvent(quest.finalRound)) {
					// With no post event on the final round, the run ends as a goal. Otherwise,
					// when that event ends, EventState sees progress equal to steps and exits the
					// same way.
					owner.onExitDungeon(true);
					SingletonGameObject<GameSceneManager>.instance.addNextScene(GameSceneManager.WorldMapScene, null, false);
				}
			};
		}

		public override void update()
		{
		}

		public override void exit()
		{
		}
	}

	class LoseState : AbstractState
	{
		public override void enter()
		{
			if(owner.isOpening) {
				// An opening defeat counts as cleared: progress is set to steps, so a later
				// EventState end takes the goal exit.
				dungeonPlayData.progress = owner.param.quest.steps;

				// forced shows FirstLose even if it was seen before, and None follows it.
				nextTutorial(TutorialQuestEventTiming.FirstLose, State.None, true);
			}
			else {
				owner._taskQueue.add(() => {
					SingletonGameObject<SoundManager>.instance.playBGM(BGMType.Lose);
				});

				owner._taskQueue.add(owner.createLoseCutInTask());

				// 全滅演出
				owner._taskQueue.add(() => {
					var dialog = owner.uiRoot.createDialog<LoseDialog>(ResourcePath.Dialog.LoseDialog);
					dialog.actionOnClosed += () => {
						PlayData data = SingletonGameObject<DataManager>.instance.playData;

						// ペナルティ
						ulong penalty = data.defeatPenalty;
						// The defeat penalty is paid only after the lose dialog closes, then the
						// run ends without rewards.
						data.subtractMoney(penalty);

						owner.onExitDungeon(false);

						// analytics
						AnalyticsUtil.Quest_Lose(owner.param.quest.key);

						SingletonGameObject<GameSceneManager>.instance.addNextScene(GameSceneManager.WorldMapScene, null, false);
					};
				});
			}
		}

		public override void update()
		{
		}

		public override void exit()
		{
		}
	}

	class SwitchToEventState : AbstractState
	{
		public override void enter()
		{
			owner.changeEventMode(true, () => {
				if(owner._currentEvent != null) {
					owner._currentEvent.preprocess();
					// 背景などがセットされている可能性があるのでイベントテーブルの前準備処理を行ってからBGM再生.
					owner.applyEventBGM();
				}
			});
		}

		public override void update()
		{
			// The Event state starts only after the transition tasks finish, since the state
			// machine is paused until then.
			next(State.Event);
		}

		public override void exit()
		{
		}
	}

	class SwitchToBattleState : AbstractState
	{
		public override void enter()
		{
			owner.changeEventMode(false);

			// スポーンスキップ
			if(owner._skipSpawnEnemy) {
				// A skipped spawn puts the next enemy at the encounter position now, while the
				// overlay still covers the switch.
				var enemyData = owner.getNextEnemyData();
				if(enemyData != null) {
					owner.spawnEnemy(enemyData, false);
				}
			}
		}

		public override void update()
		{
			// A state saved before a tutorial's follow-up event is resumed first.
			if(owner._stateAfterTutorial != State.None) {
				next(owner._stateAfterTutorial);
				owner._stateAfterTutorial = State.None;
				return;
			}
			// A tutorial queued during the event is shown before battle restarts; the Tutorial state
			// then goes on to Start.
			if(owner._currentTutorial != null) {
				owner._content.push(owner._storyView.rectTransform, true);
				owner.setInteractable(true, true);
				owner._stateAfterTutorial = State.Start;
				next(State.Tutorial);
				return;
			}
		
			next(State.Start);
		}

		public override void exit()
		{
		}
	}

	/// <summary>
	/// イベント進行ステート.
	/// </summary>
	class EventState : AbstractState
	{
		QuestEvent _event;

		/// <summary>
		/// イベント用のタスクキュー.
		/// </summary>
		private TaskQueue _taskQueue = new TaskQueue();

		/// <summary>
		/// イベント開始時.
		/// </summary>
		public override void enter()
		{
			// The event keeps its own queue, so the scene queue can run other tasks during the
			// event.
			_taskQueue.clear();

			// データ
			_taskQueue.addWait(0.5f);	// フェードインが終わるまで待機

			// データを保存しておいてstateからは参照を削除しておく。
			_event = owner._currentEvent;
			// The state takes over the event, which lets a later post event be stored in
			// _currentEvent without touching this one.
			owner._currentEvent = null;
		}

		/// <summary>
		/// 更新時.
		/// </summary>
		public override void update()
		{
			_taskQueue.update();

			// タスク完了
			if(_taskQueue.finished) {
				ITask task = null;
				if(_event != null) {
					// Each finished step asks the event for the next; a null step means the script
					// is over.
					task = _event.next();
				}

				// 次タスクがあったらセット.
				if(task != null) {
					_taskQueue.add(task);
				}
				else {
						// 最後に更新
						_taskQueue.addWait(0.5f);	// フェードアウトが終わるまで待機
						// endEvents is reached the same way by playing through or by the skip
						// button.
						_taskQueue.add(() => {
							endEvents();
						});
				}
			}
		}

		/// <summary>
		/// 終了時.
		/// </summary>
		public override void exit()
		{
			_event = null;
			_taskQueue.clear();
		}

		/// <summary>
		/// イベントスキップリクエスト.
		/// </summary>
		public override void onClickSkipEvent()
		{
			if(hasNextKey) {
				return;
			}

			SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Decide);
			endEvents();
		}

		/// <summary>
		/// イベント再描画リクエスト.
		/// </summary>
		public override void onResetEvent()
		{
			_taskQueue.clear();
			// Clearing the queue also removes the never-ending task returned by resetEvent.
			_event.preprocess();
			owner.applyEventBGM();
		}


		/// <summary>
		/// スキップ実行.
		/// </summary>
		private void endEvents()
		{
			if(hasNextKey) {
				return;
			}

			// skip lets the event finish whatever remains before the state changes.
			_event.skip();

			if(owner._endingEvent != null) {
				next(State.SwitchToEnding);
			}
			else if(owner._stateAfterTutorial != State.None) {
				next(State.SwitchToBattle);
			}
			else {
				// データ
				QuestData quest = owner.param.quest;
				uint progress = dungeonPlayData.progress;
				uint steps = quest.steps;

				// 踏破
				if(progress >= steps) {
					// A cleared quest ends as a goal straight from the event, without the result
					// dialog.
					owner.onExitDungeon(true);
					SingletonGameObject<GameSceneManager>.instance.addNextScene(GameSceneManager.WorldMapScene, null, false);
				}
				else {
					next(State.SwitchToBattle);
				}
			}
		}
	}

	class SwitchToEndingState : AbstractState
	{
		public override void enter()
		{
			owner.changeEventMode(true, () => {
				if(owner._endingEvent != null) {
					owner._endingEvent.preprocess();
					// 背景などがセットされている可能性があるのでイベントテーブルの前準備処理を行ってからBGM再生.
					owner.applyEventBGM();

					// The command content is hidden and the staff view shown for the ending.
					owner._content.gameObject.SetActive(false);
					owner._staffView.gameObject.SetActive(true);
				}
			});
		}

		public override void update()
		{
			next(State.Ending);
		}

		public override void exit()
		{
		}
	}

	/// <summary>
	/// エンディング進行ステート.
	/// </summary>
	class EndingState : AbstractState
	{
		QuestEvent _event;

		/// <summary>
		/// イベント用のタスクキュー.
		/// </summary>
		private TaskQueue _taskQueue = new TaskQueue();

		/// <summary>
		/// イベント開始時.
		/// </summary>
		public override void enter()
		{
			_taskQueue.clear();

			// データ
			_taskQueue.addWait(0.5f);	// フェードインが終わるまで待機

			// データを保存しておいてstateからは参照を削除しておく。
			_event = owner._endingEvent;
			owner._endingEvent = null;

			// エンディングタスクもキューに入れておく.
			_taskQueue.add(() => {
				// The staff view starts after the same half-second wait as the event.
				owner._staffView.setup();
			});
		}

		/// <summary>
		/// 更新時.
		/// </summary>
		public override void update()
		{
			_taskQueue.update();

			// タスク完了
			if(_taskQueue.finished) {
				ITask task = null;
				if(_event != null) {
					task = _event.next();
				}

				// 次タスクがあったらセット.
				if(task != null) {
					_taskQueue.add(task);
				}
				else {
						// 最後に更新.
						_taskQueue.addWait(0.5f);	// フェードアウトが終わるまで待機
						_taskQueue.add(() => {
							// The ending stays until the staff view reports it is done.
							return (owner._staffView.isDone ? TaskResult.End : TaskResult.ContinueSameFrame);
						});
						_taskQueue.add(() => {
							endEvents();
						});
				}
			}
		}

		/// <summary>
		/// 終了時.
		/// </summary>
		public override void exit()
		{
			_event = null;
			_taskQueue.clear();
		}

		/// <summary>
		/// イベントスキップリクエスト.
		/// </summary>
		public override void onClickSkipEvent()
		{
			// Ignored while the overlay fade from SwitchToEnding is still playing.
			if(owner._overlay.screen.isPlaying) {
				return;
			}

			SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Decide);
			endEvents();
		}

		/// <summary>
		/// イベント再描画リクエスト.
		/// </summary>
		public override void onResetEvent()
		{
			_taskQueue.clear();
			_event.preprocess();
			owner.applyEventBGM();
		}


		/// <summary>
		/// スキップ実行.
		/// </summary>
		private void endEvents()
		{
			if(owner._overlay.screen.isPlaying) {
				return;
			}

			_event.skip();
			// The scene goes to None, and returnToTitle's dialog finishes the run.
			owner.returnToTitle();
			next(State.None);
		}

	}

	class TutorialState : AbstractState
	{
		TutorialQuestEvent _event;

		private TaskQueue _taskQueue = new TaskQueue();

		public override void enter()
		{
			_taskQueue.clear();

			// The story view is pushed first, with a one-second pause before the tutorial's first
			// step.
			_taskQueue.add(owner.pushStoryViewTask());
			_taskQueue.addWait(1f);

			_event = owner._currentTutorial;
			owner._currentTutorial = null;

			// HUD raycasts stay off for the whole tutorial and come back in exit.
			owner._hudCanvasGroup.blocksRaycasts = false;
		}

		public override void update()
		{
			_taskQueue.update();

			if(_taskQueue.finished) {
				ITask task = null;
				if(_event != null) {
					task = _event.next();
				}

				// 次タスクがあったらセット.
				if(task != null) {
					_taskQueue.add(task);
				}
				else {
					_taskQueue.addWait(1f);
					// An event stored during the tutorial plays next. _stateAfterTutorial is kept,
					// so EventState returns through SwitchToBattle to it.
					if(owner._currentEvent != null) {
						_taskQueue.add(() => {
							next(State.SwitchToEvent);
						});
					}
					else {
						_taskQueue.add(() => {
							// Without an event, go to the saved state and clear it.
							next(owner._stateAfterTutorial);
							owner._stateAfterTutorial = State.None;
						});
					}
				}
			}
		}

		public override void exit()
		{
			_taskQueue.clear();
			// Clearing the queue here drops any step left unfinished when the state changes early.
			owner._hudCanvasGroup.blocksRaycasts = true;
		}
	}
}
