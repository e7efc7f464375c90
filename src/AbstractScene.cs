/*
 * Base component for each scene's root object. On Awake it registers with the GameSceneManager
 * singleton, which calls back onReceiveParam with the parameter queued by the last addNextScene.
 * It also makes sure a CanvasGroup exists, so that interactable can switch raycast blocking for
 * the whole scene. checkInteractable combines that flag with the manager's transition state and
 * its global interactable flag. Subclasses override the empty lifecycle hooks and must call
 * base.Awake, or the registration, the CanvasGroup setup and the asset loading are skipped.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class AbstractScene : MonoBehaviour
{
    [SerializeField]
    private Camera _mainCamera = null;

    [SerializeField]
    private UIRoot _uiRoot = null;

    private AbstractSceneParam _param;

    private CanvasGroup _canvasGroup;

    public AbstractSceneParam param
    {
        get { return _param; }
        protected set { _param = value; }
    }

    public Camera mainCamera
    {
        get { return _mainCamera; }
        protected set { _mainCamera = value; }
    }

    public UIRoot uiRoot
    {
        get { return _uiRoot; }
        protected set { _uiRoot = value; }
    }

    public AbstractUIController uiController
    {
        // Reads through _uiRoot, so it needs the serialized UI root to be assigned; Awake only
        // asserts this.
        get { return _uiRoot.controller; }
    }

    public bool interactable
    {
        // _canvasGroup is set in Awake, so this property can be used only after Awake has run.
        get { return _canvasGroup.blocksRaycasts; }
        set
        {
            _canvasGroup.blocksRaycasts = value;
        }
    }

    public bool isInSceneTransition
    {
        get { return SingletonGameObject<GameSceneManager>.instance.isInSceneTransition; }
    }

    protected float fps
    {
        get { return SingletonGameObject<GameSceneManager>.instance.fps; }
    }

    public void delayedAction(System.Action action, float delay)
    {
        // The coroutine runs on this component, so it stops if the scene object is disabled or
        // destroyed, and the action is then never called.
        StartCoroutine(delayedActionCoroutine(action, delay)); 
    }

    protected virtual void OnEnable()
    {
    }

    protected virtual void OnDisable()
    {
    }

    protected virtual void Awake()
    {
        Application.targetFrameRate = Definitions.targetFrameRate;

        // notify your scene awake.

        GameSceneManager scenemanager = SingletonGameObject<GameSceneManager>.instance;

        // With no manager instance, no parameter is delivered and _param stays null.
        if(scenemanager != null)
        {
            scenemanager.notifySceneAwake(
                this,
                onReceiveParam
            );
        }

        // add CanvasGroup to access its "Block Raycasts" field

        _canvasGroup = GetComponent<CanvasGroup>();

        // An existing CanvasGroup on the same object is reused, so a second one is never added.
        if(_canvasGroup == null)
        {
            _canvasGroup = gameObject.AddComponent<CanvasGroup>();
        }

        DebugUtil.assert(_canvasGroup != null, "_canvasGroup is null.");

        

        DebugUtil.assert(_mainCamera != null, "_mainCamera is null.");

        DebugUtil.assert(_uiRoot != null, "_uiRoot is null.");

        // Resources.UnloadUnusedAssets comes after loadMinimum, so assets from the previous scene
        // that nothing references any more are freed.
        ResourceUtil.loadMinimum();
       

        Resources.UnloadUnusedAssets();
 
    }

    protected virtual void Start()
    {
    }

    protected virtual void Update()
    {
    }

    protected virtual void OnDestroy()
    {
    }

    protected virtual void OnGUI()
    {
    }

    protected virtual void onReceiveParam(AbstractSceneParam param)
    {
        _param = param;
    }

    public virtual bool checkInteractable()
    {
        // All three conditions must pass. Any active transition, a non-interactable scene or a
        // non-interactable manager returns false.
        if (isInSceneTransition)
        {
            return false;
        }

        if (!interactable)
        {
            return false;
        }

        if(!SingletonGameObject<GameSceneManager>.instance.interactable)
        {
            return false;
        }

        return true;
    }

    private IEnumerator delayedActionCoroutine(System.Action action, float delay) 
    {
        yield return new WaitForSeconds(delay); 

        // A null action just waits out the delay and does nothing.
        if(action != null)
        {
            action();
        }
    }

}
