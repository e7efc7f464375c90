/// <summary>
/// Steps through one tutorial event's list of master entries, handing out one entry's task per next
/// call until the index passes the end. Speak entries show a story line and wait until it is read.
/// ShowHelp entries open a help dialog when the help table has the entry's path, then wait for the
/// dialog to be destroyed. Other entry types yield an empty queue.
/// </summary>
public class TutorialTownEvent {
	TutorialTownEventData	_data   = null;
	int						_index  = 0;

	ITask					_firstTask = null;

	public TutorialTownEvent(TutorialTownEventData data) {
		this._data = data;
	}

	public TutorialTownEventData data {
		get { return this._data; }
	}

	protected TownScene scene {
		get { return (TownScene)SingletonGameObject<GameSceneManager>.instance.currentScene; }
	}

	public void preprocess() {
		if(this._index >= this._data.events.Count) {
			return;
		}

		while(this._index < this._data.events.Count) {
			TutorialTownEventMasterData	data = this._data.events[this._index];
			if(!this.preprocess(data)) {
				break;
			}

			++this._index;
		}
	}

	public ITask next() {
		// Null once every entry has been handed out, which TutorialState treats as the end of the
		// event.
		if(this._index >= this._data.events.Count) {
			return null;
		}

		//! メインキューはここまでに加算したタスクも実行を待つ。
		var taskQueue = new TaskQueue();
		taskQueue.add(this._firstTask);

		//! データ登録キュー。
		var	addDataTasks = new TaskSystem();
		// The body breaks after one entry, so each call consumes exactly one entry and advances
		// the index by one.
		while(this._index < this._data.events.Count) {
			TutorialTownEventMasterData	data = this._data.events[this._index];
			addDataTasks.add(this.createTask(data));
			
			++this._index;
			break;
		}

		if(addDataTasks.hasTasks) {
			taskQueue.add(addDataTasks);
		}

		// Null is returned when nothing was queued, which also ends the event for TutorialState.
		return taskQueue.hasTasks ? taskQueue : null;
	}

	// ----------------------------------------------

	private bool preprocess(TutorialTownEventMasterData data) {
		return false;
	}

	private ITask createTask(TutorialTownEventMasterData data) {
		TaskQueue	taskQueue = new TaskQueue();

		switch(data.type) {
		case TutorialTownEventType.Speak: {
				var	storyData = new StoryCell.Data(data.character, data.text, true);
				taskQueue.add(() => {
					this.scene.addStory(storyData);
				});
				// Polled on each update, and stays on Continue until the read flag of storyData is
				// set.
				taskQueue.add(() => {return storyData.read ? TaskResult.End : TaskResult.Continue;});
			}
			break;
		case TutorialTownEventType.ShowHelp:
			return this.createHelpTask(data);
		}

		return taskQueue;
	}

	private ITask createPreprocessTask(TutorialTownEventMasterData data) {
		var	taskQueue = new TaskQueue();
		taskQueue.add(() => {
			this.preprocess(data);
		});

		return taskQueue;
	}

	private ITask createHelpTask(TutorialTownEventMasterData data) {
		var	tasks = new TaskQueue();
		tasks.add(() => {
			// ヘルプダイアログを表示。
			var	helpTable = SingletonGameObject<DataManager>.instance.helpTable;
			HelpMasterData	help = null;
			// A path missing from the help table shows nothing and adds no wait, so the queue
			// simply ends.
			if(helpTable.TryGetValue(data.path, out help)) {
				var dialog = this.scene.uiRoot.createDialog<HelpDialog>(ResourcePath.Dialog.HelpDialog);
				dialog.setup(help);
				// The wait is added to this same queue from inside its running first task, so the
				// queue ends only after the dialog is destroyed.
				tasks.addWaitForDestroy(dialog);
			}
		});
		return tasks;
	}
}
