using UnityEngine;

/// <summary>
/// Plays the rows of one quest event in order. _index points at the next row to run.
/// </summary>
public class QuestEvent {
	QuestEventData	_data		= null;
	int				_index		= 0;

	/// <summary>
	/// In the ending the story view is hidden, so speech waits its duration instead of a tap.
	/// </summary>
	bool			_isEnding	= false;

	public QuestEvent(QuestEventData data, bool isEnding = false) {
		this._data = data;
		this._isEnding = isEnding;
	}

	protected DungeonScene scene {
		get { return (DungeonScene)SingletonGameObject<GameSceneManager>.instance.currentScene; }
	}

	/// <summary>
	/// Applies the leading setup rows (backgrounds, BGM, placed characters...) at once.
	/// </summary>
	public void preprocess() {
		while(this._index < this._data.events.Count) {
			if(!this.preprocess(this._data.events[this._index])) {
				break;
			}

			++this._index;
		}
	}

	/// <summary>
	/// Returns a task for the next row; a row without wait starts together with the rows after it.
	/// Null once all rows are used.
	/// </summary>
	public ITask next() {
		if(this._index >= this._data.events.Count) {
			return null;
		}

		var	tasks = new TaskSystem();
		while(this._index < this._data.events.Count) {
			QuestEventMasterData	data = this._data.events[this._index];
			++this._index;

			tasks.add(this.createTask(data));
			if(data.wait) {
				break;
			}
		}

		return tasks;
	}

	/// <summary>
	/// Drops the remaining rows, keeping only what lasts after the event.
	/// </summary>
	public void skip() {
		while(this._index < this._data.events.Count) {
			QuestEventMasterData	data = this._data.events[this._index];
			if(data.type == EventType.SkipSpawnEnemy || data.type == EventType.Ending) {
				this.preprocess(data);
			}

			++this._index;
		}
	}

	/// <summary>
	/// Starts an Animation_* move on the character; false for other types.
	/// </summary>
	public static bool playAnimation(Character character, EventType type) {
		switch(type) {
		case EventType.Animation_Attack:		character.toAttackParameter = true;		break;
		case EventType.Animation_Jump:			character.toJumpParameter = true;		break;
		case EventType.Animation_JumpShort:		character.toJumpShortParameter = true;	break;
		case EventType.Animation_JumpEvent:		character.toJumpEventParameter = true;	break;
		case EventType.Animation_Back:			character.toBackParameter = true;		break;
		case EventType.Animation_Shake:			character.toShakeParameter = true;		break;
		case EventType.Animation_RoundTrip:		character.toRoundTripParameter = true;	break;
		case EventType.Animation_MissAttack:	character.toMissAttackParameter = true;	break;
		case EventType.Animation_MissMagic:		character.toMissMagicParameter = true;	break;
		default: return false;
		}
		return true;
	}

	// ----------------------------------------------

	private bool preprocess(QuestEventMasterData data) {
		switch(data.type) {
		case EventType.SetBackground:	this.scene.setEventBackground(data.path);	return true;
		case EventType.SetForeground:	this.scene.setEventForeground(data.path);	return true;
		case EventType.ChangeBGM:		this.scene.changeEventBGM(BGMTypeUtil.parse(data.path));	return true;
		case EventType.SetToLeft:		this.scene.enterEventCharacter(data.character, DungeonScene.Side.Left, data.path, true);	return true;
		case EventType.SetToRight:		this.scene.enterEventCharacter(data.character, DungeonScene.Side.Right, data.path, true);	return true;
		case EventType.SkipSpawnEnemy:	this.scene.setSkipSpawnEnemy(true);	return true;
		case EventType.Ending:			this.scene.setEndingEvent(data.path);	return true;
		}

		return false;
	}

	/// <summary>
	/// Starts the row now and returns what is left to wait for.
	/// </summary>
	private ITask createTask(QuestEventMasterData data) {
		if(this.preprocess(data)) {
			return null;
		}

		TaskQueue	tasks = new TaskQueue();
		EventCharacter	character = null;

		switch(data.type) {
		case EventType.WaitForSeconds:
			tasks.addWait(data.duration);
			break;
		case EventType.Speak: {
				var	storyData = new StoryCell.Data(data.character, data.text, data.known);
				this.scene.addStory(storyData);
				if(this._isEnding) {
					tasks.addWait(data.duration);
				}
				else if(data.wait) {
					// The row ends when the player taps the line, which marks it read.
					tasks.add(() => { return storyData.read ? TaskResult.End : TaskResult.Continue; });
				}
			}
			break;
		case EventType.AppearFromLeft:
		case EventType.AppearFromRight:
			character = this.scene.appearEventCharacter(data.character, (data.type == EventType.AppearFromLeft) ? DungeonScene.Side.Left : DungeonScene.Side.Right, data.path);
			if(character != null) {
				character.walkTo((float)this.scene.getEventCharacterPositionX(character));
				if(data.wait) {
					tasks.add(character.createWaitForIdleStateTask());
				}
			}
			break;
		case EventType.EnterLeft:
		case EventType.EnterRight:
			character = this.scene.enterEventCharacter(data.character, (data.type == EventType.EnterLeft) ? DungeonScene.Side.Left : DungeonScene.Side.Right, data.path, false);
			if(character != null && data.wait) {
				tasks.add(character.createWaitForNormalAnimationTask());
			}
			break;
		case EventType.Exit:
		case EventType.Escape:
			character = (data.type == EventType.Exit) ? this.scene.exitEventCharacter(data.character) : this.scene.escapeEventCharacter(data.character);
			if(data.wait) {
				tasks.addWaitForDestroy(character);
			}
			break;
		case EventType.Infomation: {
				var	dialog = this.scene.uiRoot.showInformation(data.title, data.text);
				if(data.wait) {
					tasks.addWaitForDestroy(dialog);
				}
			}
			break;
		case EventType.Reset:
			return this.scene.resetEvent();
		default:
			character = this.scene.getEventCharacter(data.character);
			if(character == null) {
				break;
			}
			if(EventType.Balloon_Surprise <= data.type && data.type <= EventType.Balloon_Silent) {
				// EmotionType lists the emotions in the order of the Balloon_* types.
				var	emotion = (EmotionType)((int)data.type - (int)EventType.Balloon_Surprise + (int)EmotionType.Surprise);
				return createBalloonTask(this.scene.addBalloon(character, emotion), data.duration, data.wait);
			}
			if(playAnimation(character, data.type) && data.wait) {
				tasks.add(character.createWaitForNormalAnimationTask());
			}
			break;
		}

		return tasks;
	}

	/// <summary>
	/// Shows the balloon for the duration, then lets it exit.
	/// </summary>
	public static ITask createBalloonTask(Balloon balloon, float duration, bool wait) {
		var	tasks = new TaskQueue();
		tasks.addWait(duration);
		tasks.add(() => { balloon.exit(); });
		if(wait) {
			tasks.addWaitForDestroy(balloon);
		}
		return tasks;
	}
}
