/*
 * Shows one town character's line in a speech balloon. setup takes the words from the current town
 * scene's event data and the speaker's name from character master data. onOpen and onClose spawn
 * or remove the character and animate the balloon. The character type, facility name and spawned
 * character are shared state, and setup has to run before open because onOpen uses the type and
 * facility name it stores. Both open and close have a skip path that acts at once and an animated
 * path returned as a task.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 会話用のコントローラ.
/// </summary>
public class TownConversationUIController : AbstractUIController {

    /// <summary>
    /// 発言開始トリガー名.
    /// </summary>
    private const string Trigger_toEnter = "toEnter";

    /// <summary>
    /// 発言終了トリガー名.
    /// </summary>
    private const string Trigger_toExit = "toExit";

    /// <summary>
    /// 吹き出し.
    /// </summary>
    [SerializeField]
    private Animator _balloon;

    /// <summary>
    /// 名前テキスト.
    /// </summary>
    [SerializeField]
    private Text _nameText;

    /// <summary>
    /// テキスト.
    /// </summary>
    [SerializeField]
    private Text _wordsText;

    /// <summary>
    /// タイプ.
    /// </summary>
    private EventCharacterType _characterType;

    /// <summary>
    /// 表示キャラクター.
    /// </summary>
    private EventCharacter _character = null;

    /// <summary>
    /// 施設名.
    /// </summary>
    private string _facilityName = string.Empty;

    /// <summary>
    /// Cast with as, so this is null when the current scene is not a TownScene; setup and onOpen
    /// dereference it without a check.
    /// </summary>
    protected TownScene scene {
        get { return SingletonGameObject<GameSceneManager>.instance.currentScene as TownScene; }
    }

    /// <summary>
    /// セットアップ
    /// </summary>
    public void setup(string facilityName, EventCharacterType type) {
        _facilityName = facilityName;
        _characterType = type;

        // message stays null when the scene has no town event or the event has no entry for this
        // type; the words text is then cleared.
        TownEventMasterData message = null;
        TownEventData data = scene.townEvent;
        if (data != null) {
            message = data.get(type);
        }

        if (message != null) {
            _wordsText.text = message.text;

            // An isOut message replaces the speaker with HeroineSign, so both the name lookup
            // below and the character spawned in onOpen use that type instead of the one passed
            // in.
            if (message.isOut) {
                _characterType = EventCharacterType.HeroineSign;
            }

        } else {
            _wordsText.text = string.Empty;
        }

        EventCharacterMasterData characterData = EventCharacterMasterData.get(_characterType);
        if (characterData != null) {
            string name = characterData.name;
            // With an alias, the shown name is the alias, a space, then the name: alias A and name
            // B give "A B".
            if (!string.IsNullOrEmpty(characterData.alias)) {
                name = string.Format("{0} {1}", characterData.alias, name);
            }
            _nameText.text = name;
        } else {
            _nameText.text = string.Empty;
        }
    }
    
    /// <summary>
    /// こちらから任意で呼ぶ Awake です.
    /// アタッチされたオブジェクトが生成された際に,1度だけ呼ばれます.
    /// </summary>
    protected override void Awake() {
        base.Awake();

        DebugUtil.assert(_balloon != null, "_balloon is null.");
        DebugUtil.assert(_nameText != null, "_nameText is null.");
        DebugUtil.assert(_wordsText != null, "_wordsText is null.");

        // The balloon starts hidden; onOpen shows it only after a character has been spawned.
        _balloon.gameObject.SetActive(false);
    }

    /// <summary>
    /// 開く.
    /// </summary>
    protected override ITask onOpen(bool skipAnimation, bool forced) {
        // Any character left over from an earlier open is destroyed first, so only one is on
        // screen at a time.
        if (_character != null) {
            GameObject.Destroy(_character.gameObject);
        }
        _character = null;

        // アニメーションのスキップ.
        if (skipAnimation) {

            // Skip path: the character is entered with the flag set to true, and the balloon is
            // shown at once without firing its enter trigger.
            _character = scene.enterEventCharacter(_characterType, string.Empty, true);
            if (_character != null) {
                _balloon.gameObject.SetActive(true);
            }

            return null;
        }

        _balloon.gameObject.SetActive(false);

        TaskQueue tasks = new TaskQueue();
        // This first task spawns the character and then adds more tasks to the same queue while it
        // runs. As a result, the balloon appears only after the character's normal-animation wait.
        tasks.add(() => {
            if (!string.IsNullOrEmpty(_facilityName)) {
                scene.addFacilityNameCutIn(_facilityName);
            }

            _character = scene.enterEventCharacter(_characterType, string.Empty, false);
            if (_character != null) {
                tasks.add(_character.createWaitForNormalAnimationTask());
                tasks.add(() => {
                    _balloon.gameObject.SetActive(true);
                    // Resetting toExit clears any exit trigger still pending from an earlier
                    // close, so the animator does not take both transitions.
                    _balloon.SetTrigger(Trigger_toEnter);
                    _balloon.ResetTrigger(Trigger_toExit);
                });
            }
        });
               
        return tasks;
    }

    /// <summary>
    /// 閉じる.
    /// </summary>
    protected override ITask onClose(bool skipAnimation, bool forced) {
        // Skip path: the character is destroyed at once and no balloon animation is played.
        if (skipAnimation) {
            if (_character != null) {
                GameObject.Destroy(_character.gameObject);
            }
            _character = null;
            return null;
        }
        
        TaskSystem tasks = new TaskSystem();

        // The animated close lets the character leave the town and waits for its destruction.
        // reset then clears the stored type, facility name and reference, so a new setup is needed
        // before the next open.
        if (_character != null) {
            _character.destroyAfterExitTown();
            tasks.addWaitForDestroy(_character);

            reset();
        }
        
        // isActiveAndEnabled skips the exit animation when the balloon was never shown, for
        // example when no character was spawned.
        if (_balloon.isActiveAndEnabled) {
            _balloon.SetTrigger(Trigger_toExit);
            _balloon.ResetTrigger(Trigger_toEnter);
            
            tasks.add(() => {
                // Close counts as finished only once the exit trigger is taken and layer 0 of the
                // balloon reaches the end of its state, with normalized time of 1 or more.
                if (!_balloon.GetBool(Trigger_toExit) && !_balloon.IsInTransition(0) && _balloon.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f) {
                    return TaskResult.Finished;
                }
                return TaskResult.Continue;
            });

        }

        return tasks;
    }

    /// <summary>
    /// Called only on the animated close path when a character exists; the skip path clears only
    /// the character reference.
    /// </summary>
    private void reset() {
        _facilityName = string.Empty;
        _characterType = EventCharacterType.None;
        _character = null;
    }
}
