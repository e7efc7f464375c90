using UnityEngine;

public abstract class AbstractWorldMapSymbol : AbstractUIComponent {
    [SerializeField]
    private CanvasGroup _canvasGroup;

    public bool interactable {
        get { return _canvasGroup.interactable; }
        set { _canvasGroup.interactable = value; }
    }

    public virtual void refresh() {
        // nop
    }

    /// <summary>
    /// こちらから任意で呼ぶ Awake です.
    /// アタッチされたオブジェクトが生成された際に,1度だけ呼ばれます.
    /// </summary>
    protected override void Awake() {
        base.Awake();
        DebugUtil.assert(_canvasGroup != null, "_canvasGroup is null.");
    }

    /// <summary>
    /// この UIBehaviour が動作可能になる直前のフレームで 1 度だけ呼ばれます.
    /// 注意: UIBehaviour が可能になる場合にのみ呼ばれます.
    /// </summary>
    protected virtual void Start() {
        // Runs the first refresh once the symbol becomes active; subclasses do their state setup
        // in refresh.
        refresh();
    }
}
