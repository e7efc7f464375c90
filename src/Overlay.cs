/*
 * Holds a canvas, a canvas group and a FadeImage set in the inspector, and Awake asserts all
 * three. GameSceneManager plays the screen and switches blocksRaycasts, which forwards to the
 * CanvasGroup.
 */
using UnityEngine;
using UnityEngine.UI;

public class Overlay : MonoBehaviour
{
    //
    // fields
    //

    [SerializeField]
    private Canvas _canvas = null;

    [SerializeField]
    private CanvasGroup _canvasGroup = null;

    [SerializeField]
    private FadeImage _screen = null;

    // 
	// properties
	// 

    public FadeImage screen
    {
        get
        {
            return _screen;
        }
        set
        {
            _screen = value;
        }
    }

    /// <summary>
    /// Goes straight to the serialized CanvasGroup, so it needs that reference to be assigned.
    /// </summary>
    public bool blocksRaycasts
    {
        get { return _canvasGroup.blocksRaycasts; }
        set { _canvasGroup.blocksRaycasts = value; }
    }
    
    // 
	// methods
	// 
	// nothing

    //
	// Mono
	// 
	//----

    protected virtual void Awake()
    {
        DebugUtil.assert(_canvas != null, "_canvas is null."); 
        DebugUtil.assert(_canvasGroup != null, "_canvasGroup is null."); 
        DebugUtil.assert(_screen != null, "_screen is null."); 
    }

}
