/*
 * Marks one dungeon on the world map. refresh resolves the dungeon from the inspector key on first
 * use, and decides from the dungeon's product key and the player's product keys whether it is
 * purchased. It then shows the symbol only if the dungeon has appeared, and picks the sprite and
 * indicators. An unpurchased extra dungeon starts a coroutine that waits for in-app purchase setup
 * and turns on the discount icon when the product description contains a discount key. Clicks go
 * to actionOnClick subscribers.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ワールドマップのダンジョンのシンボルクラス.
/// </summary>
public class WorldMapDungeonSymbol : AbstractWorldMapSymbol {
    /// <summary>
    /// 画像.
    /// </summary>
    [SerializeField]
    private Image _image;

    /// <summary>
    /// Looked up in DataManager.dungeons when no data has been assigned; OnValidate also uses it as
    /// the object's name.
    /// </summary>
    [SerializeField]
    private string _dungeonKey = string.Empty;

    /// <summary>
    /// 通常のスプライト.
    /// </summary>
    [SerializeField]
    private Sprite _defaultSprite;

    /// <summary>
    /// 通常のスプライト(ハイライト).
    /// </summary>
    [SerializeField]
    private Sprite _highlightSprite;

    /// <summary>
    /// エクストラ用のスプライト.
    /// </summary>
    [SerializeField]
    private Sprite _extraSprite;

    /// <summary>
    /// エクストラ用のスプライト(ハイライト).
    /// </summary>
    [SerializeField]
    private Sprite _highlightExtraSprite;

    /// <summary>
    /// エクストラ未購入用のスプライト.
    /// </summary>
    [SerializeField]
    private Sprite _unpurchasedExtraSprite;

    /// <summary>
    /// 新しい場所用のインジケータ.
    /// </summary>
    [SerializeField]
    private Transform _newIndicator;

    /// <summary>
    /// セール開催中を示すアイコン.
    /// </summary>
    [SerializeField]
    private Transform _discountIndicator;

    /// <summary>
    /// Either assigned from outside or resolved from the key in refresh; once it is non-null,
    /// refresh no longer reads the key.
    /// </summary>
    private DungeonData _data;

    /// <summary>
    /// 購入をしているかどうか.
    /// </summary>
    private bool _avaiable;

    /// <summary>
    /// クリック時の処理.
    /// </summary>
    private Action<WorldMapDungeonSymbol> _actionOnClick = (symbol) => { };

    /// <summary>
    /// クリック時のイベント.
    /// </summary>
    public event Action<WorldMapDungeonSymbol> actionOnClick {
        add { _actionOnClick += value; }
        remove { _actionOnClick -= value; }
    }

    public DungeonData data {
        get { return _data; }
        set { _data = value; }
    }

    /// <summary>
    /// 購入をしているかどうか.
    /// </summary>
    public bool avaiable {
        get { return _avaiable; }
    }

    /// <summary>
    /// エクストラ種Aかどうか.
    /// </summary>
    public bool isExtra {
        get { return _data.type.isExtra(); }
    }

    /// <summary>
    /// True for an interactable symbol whose dungeon is not completed; it selects the highlight
    /// sprites and shows the new indicator.
    /// </summary>
    public bool isNew {
        get { return (interactable && (!_data.completed)); }
    }

    /// <summary>
    /// クリック.
    /// </summary>
    public void onClick() {
        _actionOnClick(this);
    }

    public override void refresh() {
        PlayData playData = SingletonGameObject<DataManager>.instance.playData;
        // Between finishing Quest3 and finishing the Town tutorial the symbol is not clickable,
        // which also makes isNew false, so no highlight shows then.
        if (playData.isCompletedTutorial(TutorialFlag.Quest3) && !playData.isCompletedTutorial(TutorialFlag.Town)) {
            // Tutorialではクリックなしにする.
            interactable = false;
        } else {
            interactable = true;
        }

        if (_data == null) {
            // A key that is empty or only whitespace destroys this symbol instead of looking
            // anything up.
            _dungeonKey = _dungeonKey.Trim();
            if (string.IsNullOrEmpty(_dungeonKey)) {
                // _dungeonKeyがなかったら、破棄する
                Destroy(gameObject);
                return;
            }

            DataManager data = SingletonGameObject<DataManager>.instance;
            // An unknown key leaves _data null; the assert reports it, and the symbol is then
            // hidden below because appeared requires data.
            data.dungeons.TryGetValue(_dungeonKey, out _data);
            DebugUtil.assert(_data != null, string.Format("Dungeon is not found: \"{0}\"", _dungeonKey));
        }

        // A null product key means a free dungeon, which is counted as purchased.
        string productKey = (_data != null) ? _data.type.getProductKey() : null;
        if (productKey != null) {
            StringHashSet productKeys = SingletonGameObject<DataManager>.instance.playData.productKeys;
            _avaiable = productKeys.Contains(productKey);
        } else {
            _avaiable = true;   // 無料なので購入済み扱い.
        }

        bool appeared = (_data != null) && (_data.appeared);
        if (appeared) {
            base.gameObject.SetActive(true);   // 表示.
            // Stops a discount check left from an earlier refresh before refreshSprite may start a
            // new one.
            StopAllCoroutines();    // コルーチンを停止.
            refreshSprite();
        } else {
            base.gameObject.SetActive(false);   // 非表示.
        }
    }

    protected override void Awake() {
        base.Awake();
        DebugUtil.assert(_image != null, "_image is null.");
        DebugUtil.assert(_defaultSprite != null, "_defaultSprite is null.");
        DebugUtil.assert(_highlightSprite != null, "_highlightSprite is null.");
        DebugUtil.assert(_extraSprite != null, "_extraSprite is null.");
        DebugUtil.assert(_highlightExtraSprite != null, "_highlightExtraSprite is null.");
        DebugUtil.assert(_unpurchasedExtraSprite != null, "_unpurchasedExtraSprite is null.");
        DebugUtil.assert(_newIndicator != null, "_newIndicator is null.");
        DebugUtil.assert(_discountIndicator != null, "_discountIndicator is null.");
    }

    /// <summary>
    /// インスペクタ上で変数に変更があった際に呼ばれます.
    /// </summary>
    private void OnValidate() {
        if (string.IsNullOrEmpty(_dungeonKey)) {
            // Without a key, the object is named after its type.
            this.name = this.GetType().Name;
            return;
        }
        this.name = _dungeonKey;
    }

    private void refreshSprite() {
        // There are three cases: a purchased extra uses the extra sprites, an unpurchased extra
        // uses the locked sprite with no new indicator and checks for a discount, and any other
        // dungeon uses the default sprites.
        if (_data.type.isExtra()) {
            if (_avaiable) {
                _image.sprite = isNew ? _highlightExtraSprite : _extraSprite;
                _newIndicator.gameObject.SetActive(isNew);
            } else {
                _image.sprite = _unpurchasedExtraSprite;
                _newIndicator.gameObject.SetActive(false);

                StartCoroutine(checkDiscountCoroutine());
            }

        } else {
            _image.sprite = isNew ? _highlightSprite : _defaultSprite;
            _newIndicator.gameObject.SetActive(isNew);
        }

        _image.SetNativeSize();
        // Runs after the coroutine has reached its first wait, so hiding the icon here never
        // overrides a discount found later.
        _discountIndicator.gameObject.SetActive(false);
    }

    private IEnumerator checkDiscountCoroutine() {
        string productKey = _data.type.getProductKey();
        if (productKey == null) {
            yield break;
        }

        // Product info is read only after in-app purchase setup reports that it is initialized.
        yield return new WaitUntil(() => { return SingletonGameObject<DataManager>.instance.initializedIAP; });

        var products = SingletonGameObject<DataManager>.instance.iapProducts;
        IAPManager.LocalizedProductInfo info = null;
        if (products.TryGetValue(productKey, out info)) {
            string description = info._Description;
            // Any discount key found in the localized description turns the icon on, and later
            // matches leave it on.
            foreach (string key in Definitions.discountKeys) {
                if (description.Contains(key)) {
                    _discountIndicator.gameObject.SetActive(true);
                }
            }
        }
    }
}
