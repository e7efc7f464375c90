/*
 * Singleton that drives scene changes and owns two overlays: a transition overlay and a gray
 * overlay. addNextScene stores the parameter and the name and plays the transition screen with
 * false. Update waits until that screen stops, then starts the async load and clears the name. The
 * new scene's Awake calls notifySceneAwake, which hands over the stored parameter and, one frame
 * later, plays the transition screen with true. While interactable is false, the gray overlay
 * blocks raycasts. Update also measures the frame rate, and screenshots are captured in an
 * end-of-frame coroutine.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using AssetBundles;

public class GameSceneManager : SingletonGameObject<GameSceneManager>
{
    //
	// constants
	//

    private const float fpsUpdateInterval = 1.0f;

    /// <summary>
    /// Scene names are resolved through UnitedPath.from. loadLevel loads through AssetBundleManager
    /// when that gives a group and through SceneManager otherwise.
    /// </summary>
    public const string assetBundlePrefix = "scenes:";

    // prototypes
    public const string InitScene = "Init";
    public const string TitleScene = assetBundlePrefix + "Title";
    public const string TownScene = assetBundlePrefix + "Town";
    public const string WorldMapScene = assetBundlePrefix + "WorldMap";
    public const string DungeonScene = assetBundlePrefix + "Dungeon";
    
    //
	// fields
	//

    private Overlay _overlay;

    private Overlay _transitionOverlay;


    private AbstractScene _currentScene;

    /// <summary>
    /// Set by addNextScene and kept until the next notifySceneAwake hands it over and clears it.
    /// </summary>
    private AbstractSceneParam _nextParam;

    /// <summary>
    /// Non-null only between a faded addNextScene and the Update that starts the load; hasNextScene
    /// depends on it.
    /// </summary>
    private string _nextName;


    private float _fps;

    /// <summary>
    /// Start of the current sampling window for the fps average; _frameCount counts the frames in
    /// it.
    /// </summary>
    private float _lastTime;

    private uint _frameCount;

    // 
	// properties
	// 

    public AbstractScene currentScene
    {
        get { return _currentScene; }

    }

    public float fps
    {
        get { return _fps; }
    }

    public bool hasNextScene
    {
        get { return _nextName != null; }
    }

    public bool isInSceneTransition
    {
        // Also true while the transition screen plays again after notifySceneAwake, so scenes stay
        // blocked until that finishes.
        get { return hasNextScene || _transitionOverlay.screen.isPlaying; }
    }

    private bool _interactable = true;

    public bool interactable
    {
        get { return _interactable; }
        set
        {
            _interactable = value;
            
            // Enabling does not clear raycast blocking here. Update clears it once the gray screen
            // stops playing, so input stays blocked for the whole animation.
            if(_interactable)
            {
                _overlay.screen.play(true);
            }
            else 
            {
                _overlay.blocksRaycasts = true;
                _overlay.screen.play(false);
            }
        }
    }
    
    // 
	// methods
	// 

    public void notifySceneAwake(AbstractScene scene, System.Action<AbstractSceneParam> onReceiveParam)
    {
        if(scene == null)
        {
            return;
        }

        // Only the first scene to awake is recorded; later scenes do not replace _currentScene.
        if(_currentScene == null)
        {
            _currentScene = scene;
        }

        if(onReceiveParam != null)
        {
            onReceiveParam(_nextParam);
        }

        // Cleared so each parameter reaches one scene only. A scene that awakes without a new
        // addNextScene receives null.
        _nextParam = null;

        // runDelayedCoroutine yields one frame first, so the new scene gets an Update before the
        // transition screen plays.
        runDelayed(delegate() 
        {
            _transitionOverlay.screen.play(true);
        });
    }

    public bool isCurrentScene(string name)
    {
        return SceneManager.GetActiveScene().name ==  UnitedPath.from(name).path;
    }


    public void addNextScene(string name, AbstractSceneParam param=null, bool skipFade=false)
    {
        // Asking for the active scene does nothing at all, and any pending parameter is not
        // replaced.
        if(isCurrentScene(name))
        {
            return;
        }

        _nextParam = param;

        // skipFade loads at once and never sets _nextName. No transition plays before the load,
        // but notifySceneAwake still plays the screen with true afterward.
        if(skipFade)
        {
            loadLevel(name);
        }
        else
        {
            _nextName = name;
            _transitionOverlay.screen.play(false);
        }
    }


    public void saveScreenshot()
    {
        captureScreenshot(null, true);
    }

    public void captureScreenshot(System.Action<Texture2D> callback, bool saving=false)
    {
        StartCoroutine(startCapturingScreenshot(
            delegate(Texture2D texture)
            {
                if(saving && texture != null)
                {
                    byte[] bytes = texture.EncodeToPNG();

                    System.DateTime now = TimeUtil.getNow();

                    // The file is named after the current time. Deleting first means an earlier
                    // file with the same name is replaced.
                    string path = now.ToString(Definitions.screenshotFormat) + ".png";

                    PathType type = PathType.External;

                    FileSystem.deleteFile(Definitions.screenshotRoot + path, type);
                    FileSystem.createDirectory(Definitions.screenshotRoot, type);
                    FileSystem.writeBytes(Definitions.screenshotRoot + path, bytes, type);

                    DebugUtil.log("Wrote: " + path);
                }

                if(callback != null)
                {
                    // The callback takes ownership of the texture and must destroy it itself.
                    callback(texture);
                }
                else
                {
                    // Nobody takes the texture, so it is released here.
                    Destroy(texture);
                }
            }
        ));
    }
 
  
	//
	// Mono
	// 
	//----

    protected override void Awake()
    { 
        base.Awake();

        // vSync is turned off so the Application.targetFrameRate that scenes set in Awake takes
        // effect.
        QualitySettings.vSyncCount = 0;

        UnityEngine.Debug.logger.logEnabled = false;

        // instantiate

        string graypath = ResourcePath.getPath(ResourcePath.Prefab.GrayOverlay);
        // Both overlays are created once here and parented to the manager below, with
        // worldPositionStays false so they keep their local layout.
        _overlay = SingletonGameObject<ResourceManager>.instance.instantiate<Overlay>(graypath, true);

        string path = ResourcePath.getPath(ResourcePath.Prefab.Overlay);
        _transitionOverlay = SingletonGameObject<ResourceManager>.instance.instantiate<Overlay>(path, true);

        DebugUtil.assert(_overlay != null, "_overlay is null.");
        DebugUtil.assert(_transitionOverlay != null, "_transitionOverlay is null.");
    
        _overlay.transform.SetParent(transform, false);
        _transitionOverlay.transform.SetParent(transform, false);
    }

    private void Start()
    { 
        _lastTime = Time.time;
    }

    private void Update()
    {
        _frameCount++;

        float now = Time.time;

        // Example: 58 frames counted when 1.02 s have passed gives 58 / 1.02 ≈ 56.9 fps, and then
        // the window restarts.
        if(now >= _lastTime + fpsUpdateInterval)
        {
            _fps = _frameCount / (now - _lastTime);
            _frameCount = 0;
            _lastTime = now;
        }

        // The transition overlay blocks input exactly while isInSceneTransition is true.
        _transitionOverlay.blocksRaycasts = isInSceneTransition;

        if(_interactable && !_overlay.screen.isPlaying)
        {
            _overlay.blocksRaycasts = false;
        }

        // The load starts only after the transition screen stops, and clearing the name makes sure
        // it starts once.
        if(hasNextScene && !_transitionOverlay.screen.isPlaying)
        {
            loadLevelAsync(_nextName);

            _nextName = null;
        }
    }

    private void loadLevel(string name)
    {
        UnitedPath path = UnitedPath.from(name);

        if(path.group != null)
        {
          AssetBundleManager.LoadLevel(path.group, path.path, false);
        }
        else
        {
            SceneManager.LoadScene(name);
        }
        
    }

    private void loadLevelAsync(string name)
    {

        UnitedPath path = UnitedPath.from(name);

        if(path.group != null)
        {
            AssetBundleManager.LoadLevelAsync(path.group, path.path, false);
        }
        else
        {
            SceneManager.LoadSceneAsync(name);
        }
    }

    IEnumerator startCapturingScreenshot(
        System.Action<Texture2D> callback
    ){
        // ReadPixels must run after rendering is complete, hence the wait for end of frame.
        yield return new WaitForEndOfFrame();

        Texture2D texture = captureScreenshotInner();

        callback(texture);
    }

    Texture2D captureScreenshotInner()
    {
        // Full-screen RGB24 texture with mipmaps, filled from the current render target.
        Texture2D texture = new Texture2D(
            Screen.width,
            Screen.height,
            TextureFormat.RGB24,
            true
        );

        texture.ReadPixels(new Rect(
            0f,
            0f,
            Screen.width,
            Screen.height
        ), 0, 0);

        // Apply uploads the read pixels and builds the mip chain.
        texture.Apply();

        return texture;
    }

    private void runDelayed(System.Action action)
    {
        if(action == null)
        {
            return;
        }

        StartCoroutine(runDelayedCoroutine(action));
    }

    private IEnumerator runDelayedCoroutine(System.Action action) 
    {
        // runDelayed already filters null, so this is a second guard for the coroutine itself.
        if(action == null)
        {
            yield break;
        }

        // await for update a scene.
        yield return null;

        action();
    }

}
