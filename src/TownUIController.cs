/*
 * Coordinates the town screen's UI: a darkening screen, the conversation controller, a bottom menu
 * and a front menu, plus an optional facility UI that gets lifecycle callbacks. Opening plays the
 * screen and opens the bottom menu, then opens the conversation once the bottom transition ends.
 * Closing starts the conversation and front menu first, and closes the bottom menu and screen
 * after the conversation's transition. The facility UI is set through setup and cleared in
 * onClosed, so it has to be set again before each open that should notify it.
 */
using UnityEngine;

/// <summary>
/// 町screenのUIのコントローラ.
/// </summary>
public class TownUIController : AbstractUIController {
    /// <summary>
    /// 画面の暗くするスクリーン.
    /// </summary>
    [SerializeField]
    private FadeImage _screen;

    /// <summary>
    /// キャラクターの台詞.
    /// </summary>
    [SerializeField]
    private TownConversationUIController _topController;

    /// <summary>
    /// 下メニューのコントローラ.
    /// </summary>
    [SerializeField]
    private AbstractUIController _bottomController;

    /// <summary>
    /// 上メニューのコントローラ.
    /// </summary>
    [SerializeField]
    private AbstractUIController _frontController;

    /// <summary>
    /// 施設のUI.
    /// </summary>
    private AbstractFacilityUI _facilityUI;

    public TownConversationUIController topController {
        get { return _topController; }
    }

    public AbstractUIController bottomController {
        get { return _bottomController; }
    }

    public AbstractUIController frontController {
        get { return _frontController; }
    }

    public AbstractFacilityUI facilityUI {
        get { return _facilityUI; }
    }

    /// <summary>
    /// 設定.
    /// </summary>
    public void setup(AbstractFacilityUI ui) {
        // Kept only until onClosed, which notifies the facility UI and then sets this reference to
        // null.
        _facilityUI = ui;
    }

    /// <summary>
    /// こちらから任意で呼ぶ Awake です.
    /// アタッチされたオブジェクトが生成された際に,1度だけ呼ばれます.
    /// </summary>
    protected override void Awake() {
        base.Awake();

        DebugUtil.assert(_screen != null, "_screen is null.");
        DebugUtil.assert(_topController != null, "_topController is null.");
        DebugUtil.assert(_bottomController != null, "_bottomController is null.");
        DebugUtil.assert(_frontController != null, "_frontController is null.");

        // Front menu open and close events are forwarded to the facility UI; both handlers check
        // for null because no facility UI may be set.
        frontController.actionOnOpened += onOpenedFront;
        frontController.actionOnClosed += onClosedFront;
    }

    protected override void Start() {
        base.Start();
        
        // Starts closed, with animation skipped and forced, so the screen and the child
        // controllers begin in their closed state.
        close(true, true);
    }

    /// <summary>
    /// 通常開く際のイベント処理.
    /// </summary>
    protected override void onOpening() {
        base.onOpening();

        if (_facilityUI != null) {
            _facilityUI.onOpening();
        }
    }

    /// <summary>
    /// 開く.
    /// </summary>
    protected override ITask onOpen(bool skipAnimation, bool forced) {
        // The screen image is enabled before it plays, and onClosed disables it again.
        _screen.image.enabled = true;
        _screen.play(skipAnimation, true);
        
        bottomController.open(skipAnimation, forced);

        if (skipAnimation) {
            // Skip path: the conversation opens immediately, and nothing is returned to wait on.
            topController.open(true, false);
            return null;
        }

        // Animated path, in order: wait for the bottom menu's transition, open the conversation,
        // then wait for the conversation's transition.
        TaskQueue queue = new TaskQueue();
        queue.add(bottomController.createWaitForEndTransitionTask());
        queue.add(() =>  {
            topController.open(false, true);
        });
        queue.add(topController.createWaitForEndTransitionTask());
        
        return queue;
    }

    /// <summary>
    /// 通常開く際のイベント処理.
    /// </summary>
    protected override void onOpened() {
        base.onOpened();

        if (_facilityUI != null) {
            _facilityUI.onOpened();
        }
    }

    /// <summary>
    /// 閉じる.
    /// </summary>
    protected override ITask onClose(bool skipAnimation, bool forced) {
        // The conversation and the front menu start closing right away on both paths.
        topController.close(skipAnimation, true);
        frontController.close(skipAnimation, true);
        
        if (skipAnimation) {
            _screen.play(true, true);
            bottomController.close(true, true);
            return null;
        }

        // Two branches run side by side. One is the queue that waits for the conversation, then
        // closes the bottom menu and the screen. The other is the wait for the front menu. The
        // screen wait is added to parallelTasks from inside the queue, so it joins only once the
        // bottom close has begun.
        TaskSystem parallelTasks = new TaskSystem();

        TaskQueue queue = new TaskQueue();
        queue.add(topController.createWaitForEndTransitionTask());
        queue.add(() => {
            bottomController.close(false, true);
            _screen.play(true, true);
            parallelTasks.add(() => {
                return _screen.isPlaying ? TaskResult.Continue : TaskResult.Finished;
            });
        });
        queue.add(bottomController.createWaitForEndTransitionTask());
        parallelTasks.add(queue);

        parallelTasks.add(frontController.createWaitForEndTransitionTask());

        return parallelTasks;
    }

    /// <summary>
    /// 通常閉じる際のイベント処理.
    /// </summary>
    protected override void onClosed() {
        base.onClosed();
        
        // Reverses the enable done in onOpen, so the darkening image stays off while the UI is
        // closed.
        _screen.image.enabled = false;

        if (_facilityUI != null) {
            _facilityUI.onClosed();
        }
        _facilityUI = null;
    }

    private void onOpenedFront() {
        if (_facilityUI != null) {
            _facilityUI.onOpenedFront();
        }
    }

    private void onClosedFront() {
        if (_facilityUI != null) {
            _facilityUI.onClosedFront();
        }
    }
}
