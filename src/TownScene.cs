/*
 * Drives the town hub. It opens facility panels from button presses when no panel, transition or
 * scene change is pending. It shows the daily pay statement and a one-time new-product notice. It
 * runs the town tutorial as a two-state machine updated every frame: nextTutorial picks event data
 * for a timing, limits the buttons, stores the event in _currentTutorial and switches to the
 * tutorial state. That state plays the event's tasks one at a time and then returns to None.
 * Timings already run are kept in _processedTutorialTiming, and closing any facility panel
 * re-checks which timing applies.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TownScene : AbstractGameScene {
	/// <summary>
	/// Serialized group of facility buttons whose interactable flags the tutorial limits switch on
	/// and off.
	/// </summary>
	[System.Serializable]
	public class Buttons {
		public Button	gate;
		public Button	office;
		public Button	shop;
		public Button	identifier;
		public Button	inn;
	}

	public enum State {
		None,
		Tutorial,
	}

	/// <summary>
	/// Lets states request a transition by State value, while the machine itself is keyed by int.
	/// </summary>
	private abstract class AbstractState : AbstractState<TownScene> {
		public void next(State key) {
			this.next((int)key);
		}
	}

	private class NoneState : AbstractState {}

	/// <summary>
	/// Plays the event handed over through _currentTutorial. It waits for the tutorial screen
	/// animation and pauses 0.2 seconds. It then pulls one task at a time from the event until none
	/// remain. Finally it plays the screen again, hides the tutorial canvas and returns to None.
	/// </summary>
	private class TutorialState : AbstractState {
		private TutorialTownEvent	_event;
		private TaskQueue 			_taskQueue = new TaskQueue();

		public override void enter() {
			// Clearing first drops any tasks left from an earlier run of this state.
			this._taskQueue.clear();
			this._taskQueue.add(() => {
				return this.owner._tutorialScreen.isPlaying ? TaskResult.Continue : TaskResult.End;
			});
			this._taskQueue.addWait(0.2f);

			// Takes the pending event and empties the field, so the slot holds only events not yet
			// started.
			this._event = this.owner._currentTutorial;
			this.owner._currentTutorial = null;
		}

		public override void update() {
			this._taskQueue.update();

			// New work is requested only when the queue runs dry, so each event task finishes
			// before the next one is pulled.
			if(this._taskQueue.finished) {
				ITask task = null;
				if(this._event != null) {
					task = this._event.next();
				}
				
				// A null task means the event has no entries left, or there was no event, and this
				// starts the closing sequence.
				if(task != null) {
					this._taskQueue.add(task);
				} else {
					this._taskQueue.addWait(0.2f);
					this._taskQueue.add(() => {
						this.owner._storyCell.gameObject.SetActive(false);
						this.owner._tutorialScreen.play(true);
					});
					this._taskQueue.add(() => {
						return this.owner._tutorialScreen.isPlaying ? TaskResult.Continue : TaskResult.End;
					});
					this._taskQueue.add(() => {
						this.owner._tutorialCanvasGroup.gameObject.SetActive(false);

						// Changing state runs exit, which completes the tutorial only for an End
						// event.
						this.next(State.None);
					});
				}
			}
		}

		public override void exit() {
			this._taskQueue.clear();

			// Only the End timing marks the town tutorial complete, saves and lifts every button
			// limit; other timings keep the limits set by limitUIs. _event comes from enter, which
			// takes the event nextTutorial stored just before switching state.
			if(this._event.data.timing == TutorialTownEventTiming.End) {
				PlayData	playData = SingletonGameObject<DataManager>.instance.playData;
				playData.completeTutorial(TutorialFlag.Town);

				SingletonGameObject<DataManager>.instance.save();

				owner.unlimitUIs();
			}
		}
	}

	[SerializeField]
	private Image				_foreground			= null;
	[SerializeField]
	private Transform			_eventCharactersRoot= null;
	[SerializeField]
	private EventCharacter		_eventCharacterPrefab = null;
	[SerializeField]
	private OfficeUI			_officeUI			= null;
	[SerializeField]
	private ShopUI				_shopUI				= null;
	[SerializeField]
	private IdentificationUI	_identificationUI	= null;
	[SerializeField]
	private InnUI				_innUI				= null;
	[SerializeField]
	private Buttons				_buttons			= new Buttons();
	[SerializeField]
	private CanvasGroup			_tutorialCanvasGroup = null;
	[SerializeField]
	private FadeImage			_tutorialScreen		= null;
	[SerializeField]
	private StoryCell			_storyCell			= null;
	/// <summary>
	/// Built in Awake with None as the initial state and advanced every frame in Update.
	/// </summary>
	private FSM<TownScene, AbstractState>
								_fsm				= null;

	/// <summary>
	/// The last available town event in data order, set once in Start by initEvents; null if none
	/// are available.
	/// </summary>
	private TownEventData		_townEvent			= null;
	/// <summary>
	/// Set only after checkNewProducts gets past all its gates, so the notice is considered at most
	/// once per scene instance.
	/// </summary>
	private bool				_checkedNewProducts	= false;

	/// <summary>
	/// Filled by nextTutorial and emptied by TutorialState.enter.
	/// </summary>
	private TutorialTownEvent	_currentTutorial	= null;
	/// <summary>
	/// Held only in this object, so a new TownScene instance starts with no timings processed.
	/// </summary>
	private HashSet<TutorialTownEventTiming>
								_processedTutorialTiming = new HashSet<TutorialTownEventTiming>();

	public new TownUIController uiController {
		get { return (TownUIController)base.uiController; }
	}

	public TownEventData townEvent {
		get { return this._townEvent; }
	}

	/// <summary>
	/// Stays true until play data records the town tutorial as complete, which TutorialState.exit
	/// does for the End timing.
	/// </summary>
	public bool isTutorial {
		get { 
			var	playData = SingletonGameObject<DataManager>.instance.playData;
			return !playData.isCompletedTutorial(TutorialFlag.Town); 
		}
	}

	protected LocaleData locale {
		get { return SingletonGameObject<DataManager>.instance.locale; }
	}

	/// <summary>
	/// Back presses go to the current facility panel if one is set; otherwise only the unavailable
	/// sound plays.
	/// </summary>
	public void onClickBack() {
		if(this.uiController.facilityUI != null) {
			this.uiController.facilityUI.onClickBack();
		} else {
			SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Unavailable);
		}
	}

	public void onClickFrontUIBack() {
		if(this.uiController.facilityUI != null) {
			this.uiController.facilityUI.onClickFrontUIBack();
		} else {
			SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Unavailable);
		}
	}

	/// <summary>
	/// Ignored while a scene change is already queued, so repeated presses cannot queue the world
	/// map twice. Also ignored while a panel is open or in transition.
	/// </summary>
	public void onClickDeparture() {
		if(SingletonGameObject<GameSceneManager>.instance.hasNextScene) {
			return;
		}

		if(this.uiController.opened || this.uiController.isInTransition) {
			return;
		}

		SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Decide);
		SingletonGameObject<GameSceneManager>.instance.addNextScene(GameSceneManager.WorldMapScene);
		SingletonGameObject<DataManager>.instance.save();
	}

	public void onClickOffice() {
		// The decide sound plays only if changeUI actually opened the panel.
		if(this.changeUI<OfficeUI>(this._officeUI)) {
			SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Decide);
		}
	}

	public void onClickShop() {
		if(this.changeUI<ShopUI>(this._shopUI)) {
			SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Decide);
		}
	}

	public void onClickIdentification() {
		if(this.changeUI<IdentificationUI>(this._identificationUI)) {
			SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Decide);
		}
	}

	public void onClickInn() {
		if(this.changeUI<InnUI>(this._innUI)) {
			SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Decide);
		}
	}

	/// <summary>
	/// The bank has no panel and only answers with the unavailable sound.
	/// </summary>
	public void onClickBank() {
		SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Unavailable);
	}

	public void onClickTutorialStory() {
		if(this._storyCell.data == null) {
			return;
		}

		// The sound plays only on the first tap for a given line. A Speak task in
		// TutorialTownEvent waits on the read flag of the data it passed to addStory.
		if(!this._storyCell.data.read) {
			SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Common_Select);
			this._storyCell.markRead();
		}
	}

	public EventCharacter enterEventCharacter(EventCharacterType type, string sprite, bool skipAnimation) {
		EventCharacter	character = this.instantiateEventCharacter(type, sprite);
		if(character == null) {
			return null;
		}
		
		// Without skipAnimation the character gets toEnterTownParameter set; with it, the
		// character is left as instantiated.
		if(!skipAnimation) {
			character.toEnterTownParameter = true;
		}
		return character;
	}
	
	/// <summary>
	/// Returns null for a null original. Otherwise the copy is parented under the UI's cut-in root,
	/// and SetParent with false keeps the prefab's local position, rotation and scale.
	/// </summary>
	public CutIn addCutIn<CutIn>(CutIn original) where CutIn : AbstractCutIn {
		if(original == null) {
			return null;
		}

		CutIn	cutIn = GameObject.Instantiate<CutIn>(original);
		cutIn.transform.SetParent(this.uiRoot.cutInRoot, false);
		return cutIn;
	}

	public CutIn addCutIn<CutIn>(ResourcePath.CutIn key) where CutIn : AbstractCutIn {
		string	path = ResourcePath.getPath<ResourcePath.CutIn>(key);
		CutIn	original = SingletonGameObject<ResourceManager>.instance.load<CutIn>(path);
		return this.addCutIn<CutIn>(original);
	}

	/** 施設名表示。 */
	public SimpleTextCutIn addFacilityNameCutIn(string name) {
		SimpleTextCutIn	cutIn = this.addCutIn<SimpleTextCutIn>(ResourcePath.CutIn.ActionName);
		cutIn.text.text = name;

		return cutIn;
	}

	/**
		給料明細を表示する。チュートリアル中は非表示。
		@return	true:給料明細を表示した。
	*/
	public bool checkSalary(bool forced = false) {
		// forced bypasses the open-panel, dialog and tutorial gates and the once-a-day test, so
		// the notice always shows.
		var	playData = SingletonGameObject<DataManager>.instance.playData;

		// 通常時のチェック。
		if(!forced) {
			if(this.uiController.opened || this.uiController.isInTransition) {
				return false;
			}
			if(this.uiRoot.hasDialogs) {
				return false;
			}
			if(this.isTutorial) {
				return false;
			}
		}
		
		// チュートリアル中は常に明細を表示できるように、日付判定しない。
		// 日付判定しないと明細の内容に給料が加算されないので、すぐに日付を更新する。
		bool	checkForUpdatingTimestamp = !forced;
		// The stored pay date is updated in every case except a forced call outside the tutorial.
		// Example: forced=true while not in the tutorial shows the statement without moving the
		// date, so the normal daily check can still fire later that day.
		if(this.isTutorial) {
			checkForUpdatingTimestamp = true;
		}

		// 給料日を判定。
		long	today = TimeUtil.getTodayTimestamp();
		long	paidDate = TimeUtil.toDateTimestamp(playData.payStatementTimestamp);
		// Compares day-level timestamps, so a statement last paid on any earlier day counts as
		// payday. In the tutorial the gates above return early unless the call is forced, so
		// tutorial pay only comes through a forced call.
		if(forced || today != paidDate) {
			var	informationLocale = this.locale.information;
			var	dialog = this.uiRoot.showInformation(
				informationLocale.getTextOrEmpty("payment_title"),
				informationLocale.getTextOrEmpty("payment_message")
			);
			// The pay statement opens only after the information dialog is closed.
			dialog.actionOnClosed += () => { this.openPayStatement(checkForUpdatingTimestamp); };

			return true;
		} else {
			return false;
		}
	}

	/**
		チュートリアルを進める。
		@return	true:チュートリアルを進めた。
	*/
	public bool nextTutorial(TutorialTownEventTiming timing, bool forced = false) {
		// チュートリアル中ではない。
		if(!this.isTutorial) {
			// Outside the tutorial no timing is ever run.
			return false;
		}
		// タイミングが無効。
		if(timing == TutorialTownEventTiming.Invalid) {
			return false;
		}
		// ステート更新中。
		if(this._fsm.currentKey == (int)State.Tutorial) {
			// Refuses while the tutorial state is active, so a timing raised mid-event is dropped
			// rather than queued.
			return false;
		}
		// forced allows a timing to run again; without it each timing plays at most once per scene
		// instance.
		if(!forced && this._processedTutorialTiming.Contains(timing)) {
			return false;
		}

		// 進めることが出来る。
		// 先にフラグ操作をしておく。
		this.limitUIs(timing, forced);

		// ステート更新。
		var	tutorialTable = SingletonGameObject<DataManager>.instance.tutorialTownEvents;
		// Limits were applied before this lookup. A timing with limit data but no event data still
		// changes the buttons, returns false and is not marked processed.
		TutorialTownEventData	tutorial = null;
		if(tutorialTable.TryGetValue(timing, out tutorial)) {
			this._currentTutorial = new TutorialTownEvent(tutorial);
			this._fsm.changeState((int)State.Tutorial);
			this._tutorialCanvasGroup.gameObject.SetActive(true);
			this._storyCell.gameObject.SetActive(false);
			this._tutorialScreen.play(false);
			
			// Marked processed only after the state switch. limitUIs, nextTutorial and
			// getCurrentTutorialTiming all read this set.
			this._processedTutorialTiming.Add(timing);

			return true;
		}

		return false;
	}

	public bool isProcessedTutorialTiming(TutorialTownEventTiming timing) {
		if(!this.isTutorial) {
			// Outside the tutorial every timing counts as processed.
			return true;
		}

		return this._processedTutorialTiming.Contains(timing);
	}

	/** チュートリアルによるUI制限。 */
	public bool limitUIs(TutorialTownEventTiming timing, bool forced = false) {
		if(!this.isTutorial) {
			return false;
		}
		// Uses the same processed check as nextTutorial, so a timing already run does not reapply
		// its limits unless forced.
		if(!forced && this._processedTutorialTiming.Contains(timing)) {
			return false;
		}

		var	tutorialTable = SingletonGameObject<DataManager>.instance.tutorialTownUILimits;
		TutorialTownUILimitMasterData	limitData = null;
		if(tutorialTable.TryGetValue(timing, out limitData)) {
			// Each flag in the limit entry sets one button directly. A false entry disables that
			// button until another limit or unlimitUIs turns it back on.
			this._buttons.gate.interactable = limitData.worldMap;
			this._buttons.office.interactable = limitData.office;
			this._buttons.shop.interactable = limitData.shop;
			this._buttons.identifier.interactable = limitData.identifier;
			this._buttons.inn.interactable = limitData.inn;
			return true;
		}

		return false;
	}

	public void unlimitUIs() {
		this._buttons.gate.interactable = true;
		this._buttons.office.interactable = true;
		this._buttons.shop.interactable = true;
		this._buttons.identifier.interactable = true;
		this._buttons.inn.interactable = true;
	}

	public void addStory(StoryCell.Data data) {
		SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Character_Talk);

		// The cell stays visible until the tutorial's closing sequence, or the next nextTutorial,
		// hides it.
		this._storyCell.gameObject.SetActive(true);
		this._storyCell.setup(data);
	}

	// ////////////////////////////////////////////////

	protected override void Awake() {
		base.Awake();

		DebugUtil.assert(this._foreground != null, "_foreground is null.");
		DebugUtil.assert(this._eventCharactersRoot != null, "_eventCharactersRoot is null.");
		DebugUtil.assert(this._eventCharacterPrefab != null, "_eventCharacterPrefab is null.");
		DebugUtil.assert(this._officeUI != null, "_officeUI is null.");
		DebugUtil.assert(this._shopUI != null, "_shopUI is null.");
		DebugUtil.assert(this._identificationUI != null, "_identificationUI is null.");
		DebugUtil.assert(this._innUI != null, "_innUI is null.");
		DebugUtil.assert(this._tutorialCanvasGroup != null, "_tutorialCanvasGroup is null.");
		DebugUtil.assert(this._tutorialScreen != null, "_tutorialScreen is null.");
		DebugUtil.assert(this._storyCell != null, "_storyCell is null.");
		DebugUtil.assert(this._buttons.gate != null, "_buttons.gate is null.");
		DebugUtil.assert(this._buttons.office != null, "_buttons.office is null.");
		DebugUtil.assert(this._buttons.shop != null, "_buttons.shop is null.");
		DebugUtil.assert(this._buttons.identifier != null, "_buttons.identifier is null.");
		DebugUtil.assert(this._buttons.inn != null, "_buttons.inn is null.");

		// Built in Awake so the machine exists before Start calls updateTutorial, which reads its
		// current key through nextTutorial.
		this._fsm = new FSM<TownScene, AbstractState>(this);
		this._fsm.Add((int)State.None, new NoneState());
		this._fsm.Add((int)State.Tutorial, new TutorialState());
		this._fsm.initialKey = (int)State.None;

		this.processOnStartGame(true);
	}

	protected override void Start() {
		base.Start();

		this.applyProgress();

		// チュートリアル用Canvasを非表示にスタート。
		this._tutorialCanvasGroup.gameObject.SetActive(false);

		// 更新処理。
		this.uiController.actionOnClosed += this.updateTutorial;
		// Runs once now for the first-visit timing, and again after each panel close. By then
		// facility timings may have been processed and completed the set needed for End.
		this.updateTutorial();

		// 給料の確認。
		this.checkSalary();

		// 新商品の確認。
		this.checkNewProducts();

		// イベント。
		this.initEvents();

		// After the first checks, both checks repeat at the end of every frame. A pending salary
		// or product notice therefore appears as soon as panels and dialogs clear.
		base.StartCoroutine(this.checkSalaryCoroutine());
	}

	protected override void Update() {
		base.Update();

		this._fsm.update();
	}

	/** 進行度を適用する。 */
	private void applyProgress() {
		var	playData = SingletonGameObject<DataManager>.instance.playData;
		var	progress = playData.getCurrentStoryProgress();

		// BGMを変える。
		BGMType	bgm = BGMType.Invalid;
		// With no current progress the fog overlay is hidden, and since bgm stays Invalid the
		// music stops.
		if(progress != null) {
			bgm = progress.bgmTown;
			this._foreground.enabled = progress.fogInTown;
		} else {
			this._foreground.enabled = false;
		}

		if(bgm != BGMType.Invalid) {
			SingletonGameObject<SoundManager>.instance.playBGM(bgm);
		} else {
			SingletonGameObject<SoundManager>.instance.stopBGM();
		}
	}

	private void initEvents() {
		var	events = SingletonGameObject<DataManager>.instance.townEvents;
		// Every available event overwrites the previous one, so the last available entry wins and
		// unavailable entries are skipped.
		foreach(var e in events) {
			// 制限により使われないことがあります。
			if(!e.available) {
				continue;
			}

			this._townEvent = e;
		}
	}

	private IEnumerator checkSalaryCoroutine() {
		while(true) {
			// 給料日を判定。
			this.checkSalary();
			// 新商品の確認。
			this.checkNewProducts();

			yield return new WaitForEndOfFrame();
		}
	}

	/** 給料明細書を表示する。 */
	private void openPayStatement(bool updatingTimestamp) {
		var	playData = SingletonGameObject<DataManager>.instance.playData;

		var	dialog = this.uiRoot.createDialog<PayStatementDialog>(ResourcePath.Dialog.PayStatementDialog);
		var	payStatement = new PayStatementData(true);

		// The statement's timestamp is copied into play data, and this is what checkSalary's day
		// comparison reads on later frames.
		if(updatingTimestamp) {
			playData.payStatementTimestamp = payStatement.timestamp;
		}
		dialog.payStatement = payStatement;
		
		// Money is added only when the statement dialog closes. It is saved unless in the
		// tutorial, where the End step of TutorialState saves.
		dialog.actionOnClosed += () => {
			playData.addMoney(payStatement.totalIncome);

			if(!this.isTutorial) {
				SingletonGameObject<DataManager>.instance.save();
			}
		};
	}

	/** 新商品の確認。 */
	private void checkNewProducts() {
		// 新商品を確認済み。
		if(this._checkedNewProducts) {
			return;
		}

		// チュートリアル中で制限している可能性があるのでスキップ。
		if(this.isTutorial) {
			return;
		}

		// Each early return here leaves the flag unset, so the frame coroutine retries until every
		// gate passes.
		if(this.uiController.opened || this.uiController.isInTransition) {
			return;
		}

		if(this.uiRoot.hasDialogs) {
			return;
		}

		var	playData = SingletonGameObject<DataManager>.instance.playData;
		if(playData.checkNewProducts()) {
			// アナウンス。
			var	informationLocale = SingletonGameObject<DataManager>.instance.locale.information;
			var	title = informationLocale.getTextOrEmpty("new_product_title");
			var	message = informationLocale.getTextOrEmpty("new_product_message");
			this.uiRoot.showInformation(title, message);
		}

		// Set whether or not a notice was shown, so the check is never repeated in this scene
		// instance.
		this._checkedNewProducts = true;
	}

	/// <summary>
	/// Returns false without touching the controller while a scene change is queued or a panel is
	/// open or in transition. Otherwise it installs the given panel and opens it.
	/// </summary>
	private bool changeUI<UI>(UI nextUI = null) where UI : AbstractFacilityUI {
		if(SingletonGameObject<GameSceneManager>.instance.hasNextScene) {
			return false;
		}

		if(this.uiController.opened || this.uiController.isInTransition) {
			return false;
		}

		this.uiController.setup(nextUI);
		this.uiController.open();

		return true;
	}

	private EventCharacter instantiateEventCharacter(EventCharacterType type, string sprite) {
		// None creates nothing, and enterEventCharacter then returns null as well.
		if(type == EventCharacterType.None) {
			return null;
		}

		EventCharacter	character = GameObject.Instantiate<EventCharacter>(this._eventCharacterPrefab);
		character.transform.SetParent(this._eventCharactersRoot, false);
		character.setup(type, sprite);

		// 左右端に配置する場合があるので向きを反転しておく。
		Vector3	characterScale = character.transform.localScale;
		// Negating localScale.x mirrors the whole character; non-player types additionally get
		// turnOver below.
		characterScale.x *= -1.0f;
		character.transform.localScale = characterScale;

		// プレイヤー以外のキャラクター画像はファイルで左を向いているので反転する。
		if(type != EventCharacterType.Player) {
			character.turnOver();
		}

		return character;
	}

	private void updateTutorial() {
		this.nextTutorial(this.getCurrentTutorialTiming());
	}

	/// <summary>
	/// FirstVisit comes first. End is chosen once FirstVisit is processed, End is not, and both
	/// office and shop timings are processed. Example: processed {FirstVisit, FirstOffice} gives
	/// Invalid, and adding FirstShop gives End.
	/// </summary>
	private TutorialTownEventTiming getCurrentTutorialTiming() {
		// チュートリアル中ではない。
		if(!this.isTutorial) {
			return TutorialTownEventTiming.Invalid;
		}

		// 未訪問。
		if(!this._processedTutorialTiming.Contains(TutorialTownEventTiming.FirstVisit)) {
			return TutorialTownEventTiming.FirstVisit;
		}

		// 全施設を訪問済み。
		if(!this._processedTutorialTiming.Contains(TutorialTownEventTiming.End) && this.isVisitedAll()) {
			return TutorialTownEventTiming.End;
		}

		return TutorialTownEventTiming.Invalid;
	}

	/// <summary>
	/// Only the office and shop timings are required; the identifier and inn timings are not
	/// checked.
	/// </summary>
	private bool isVisitedAll() {
		TutorialTownEventTiming[]	timings = new TutorialTownEventTiming[] {
			TutorialTownEventTiming.FirstOffice,
			TutorialTownEventTiming.FirstShop,
		};
		foreach(var timing in timings) {
			if(!this._processedTutorialTiming.Contains(timing)) {
				return false;
			}
		}

		return true;
	}
}
