using UnityEngine;

/// <summary>
/// Plays the entries of one quest tutorial timing in order. _index points at the next entry to run.
/// </summary>
public class TutorialQuestEvent {
	TutorialQuestEventData	_data   = null;
	int						_index  = 0;

	public TutorialQuestEvent(TutorialQuestEventData data) {
		this._data = data;
	}

	/// <summary>
	/// True once every entry has run.
	/// </summary>
	public bool isDone {
		get { return this._index >= this._data.events.Count; }
	}

	protected DungeonScene scene {
		get { return (DungeonScene)SingletonGameObject<GameSceneManager>.instance.currentScene; }
	}

	public void preprocess() {
		// As in the town tutorial, no entry is set up ahead: nextTutorial takes a tutorial that
		// is done at once to no state at all.
		while(this._index < this._data.events.Count) {
			TutorialQuestEventMasterData	data = this._data.events[this._index];
			if(!this.preprocess(data)) {
				break;
			}

			++this._index;
		}
	}

	/// <summary>
	/// Returns a task for the single next entry, or null once all entries are used.
	/// </summary>
	public ITask next() {
		if(this.isDone) {
			return null;
		}

		TutorialQuestEventMasterData	data = this._data.events[this._index];
		++this._index;

		return this.createTask(data);
	}

	// ----------------------------------------------

	private bool preprocess(TutorialQuestEventMasterData data) {
		return false;
	}

	/// <summary>
	/// Starts the entry now and returns what is left to wait for.
	/// </summary>
	private ITask createTask(TutorialQuestEventMasterData data) {
		TaskQueue	taskQueue = new TaskQueue();

		var	type = data.type;
		switch(type) {
		case TutorialQuestEventType.WaitForSeconds:
			taskQueue.addWait(data.duration);
			break;
		case TutorialQuestEventType.Speak: {
				var	storyData = new StoryCell.Data(data.character, data.text, data.known);
				this.scene.addStory(storyData);
				// The step completes only after the player taps the story cell, which marks it read.
				taskQueue.add(() => {return storyData.read ? TaskResult.End : TaskResult.Continue;});
			}
			break;
		case TutorialQuestEventType.ChangeBGM:
			this.scene.changeEventBGM(BGMTypeUtil.parse(data.path));
			break;
		case TutorialQuestEventType.Appear:
			return this.scene.appearPlayerBattleCharacterOnTutorial();
		case TutorialQuestEventType.LimitItems:
			this.scene.limitUIs(data.timing, true);
			break;
		case TutorialQuestEventType.ShowHelp:
			return this.createHelpTask(data);
		case TutorialQuestEventType.Infomation: {
				var	dialog = this.scene.uiRoot.showInformation(data.title, data.text);
				taskQueue.addWaitForDestroy(dialog);
			}
			break;
		case TutorialQuestEventType.Treasure:
			this.scene.setNextTreasure(new ItemData(ItemFactory.getMasterData(data.path), true));
			break;
		case TutorialQuestEventType.QuestEvent: {
				QuestEventData	questEvent = null;
				SingletonGameObject<DataManager>.instance.events.TryGetValue(data.path, out questEvent);
				this.scene.setCurrentEvent(questEvent);
			}
			break;
		default: {
				Character	character = this.getCharacter(data.character);
				if(character == null) {
					break;
				}
				var	emotion = type.toEmotion();
				if(emotion != EmotionType.None) {
					return QuestEvent.createBalloonTask(this.scene.addBalloon(character, emotion), data.duration, data.wait);
				}
				// The Animation_* entries carry the names of the quest event's.
				if(QuestEvent.playAnimation(character, EventTypeUtil.parse(type.ToString())) && data.wait) {
					taskQueue.add(character.createWaitForNormalAnimationTask());
				}
			}
			break;
		}

		return taskQueue;
	}

	/// <summary>
	/// The battle characters stand in the tutorial; others are looked up among the event characters.
	/// </summary>
	private Character getCharacter(EventCharacterType type) {
		switch(type) {
		case EventCharacterType.Player:	return this.scene.playerBattleCharacter;
		case EventCharacterType.Enemy:	return this.scene.enemyBattleCharacter;
		}
		return this.scene.getEventCharacter(type);
	}

	private ITask createHelpTask(TutorialQuestEventMasterData data) {
		var	tasks = new TaskQueue();
		tasks.add(() => {
			// ヘルプダイアログを表示。
			var	helpTable = SingletonGameObject<DataManager>.instance.helpTable;
			HelpMasterData	help = null;
			if(helpTable.TryGetValue(data.path, out help)) {
				var dialog = this.scene.uiRoot.createDialog<HelpDialog>(ResourcePath.Dialog.HelpDialog);
				dialog.setup(help);
				// The wait is added while the queue is running, so the step holds until the dialog
				// is destroyed.
				tasks.addWaitForDestroy(dialog);
			}
		});
		return tasks;
	}
}
