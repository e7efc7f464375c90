/*
 * Displays one line of a story conversation as a UI cell. Data carries the line's character, text,
 * whether the speaker is known and whether it has been read. setup links the data back to its
 * cell, so Data.markRead can redraw that cell through onRead. refresh picks the face, the name or
 * a localized unknown name, and the read or unread background and indicator. Awake records the
 * prefab's original face and background sprites, which later serve as the player's face and the
 * unread background.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoryCell : AbstractDataCell<StoryCell.Data> {
  public class Data {
    private EventCharacterMasterData _character;
    private bool _known = true;
    private string _text = string.Empty;
    private bool _read;
    /// <summary>
    /// Stays null until setup binds this data to a cell; markRead skips the redraw while it is
    /// null.
    /// </summary>
    private StoryCell _cell;

    public EventCharacterMasterData character { get { return _character; } }
    public bool known { get { return _known; } }
    public string text { get { return _text; } }
    public bool read { get { return _read; } }
    public StoryCell cell { get { return _cell; } set { _cell = value; } }

    /// <summary>
    /// Passing known as false makes refresh show the localized "unknown_name" text instead of the
    /// character's name.
    /// </summary>
    public Data(EventCharacterType characterType, string text, bool known = true) {
      _character = EventCharacterMasterData.get(characterType);
      _text = text;
      _known = known;
    }

    public void markRead() {
      // Makes marking idempotent: a second call neither changes state nor refreshes the cell
      // again.
      if (_read) {
        return;
      }
      _read = true;
      if (_cell != null) {
        _cell.onRead();
      }
    }
  }

  [SerializeField]
  private Image _face = null;
  [SerializeField]
  private Text _nameText = null;
  [SerializeField]
  private Text _text = null;
  [SerializeField]
  private Image _background = null;
  [SerializeField]
  private Sprite _readBackground = null;
  [SerializeField]
  private Transform _indicator = null;

  private Sprite _playerFaceSprite;
  private Sprite _unreadBackground;

  public override void setup(Data data) {
    base.setup(data);
    // Back-reference used by Data.markRead to trigger onRead and redraw this cell.
    data.cell = this;
  }

  public override void refresh() {
    base.refresh();
    // Non-player faces come from the sprite reference table; the player uses the sprite captured
    // in Awake.
    if (data.character.type != EventCharacterType.Player) {
      Sprite faceSprite = getSprite();
      // Hides the face image when the table has no sprite for this character's face.
      _face.gameObject.SetActive(faceSprite != null);
      _face.sprite = faceSprite;
    } else {
      _face.gameObject.SetActive(true);
      _face.sprite = _playerFaceSprite;
    }
    _nameText.text = (data.known) ? data.character.name : locale.commons.getTextOrEmpty("unknown_name");
    _text.text = data.text;
    if (data.read) {
      _background.sprite = _readBackground;
      _indicator.gameObject.SetActive(false);
      // Once read, the cell stops taking taps; unread data turns them back on.
      canvasGroup.blocksRaycasts = false;
    } else {
      _background.sprite = _unreadBackground;
      _indicator.gameObject.SetActive(true);
      canvasGroup.blocksRaycasts = true;
    }
  }

  public void markRead() {
    data.markRead();
  }

  protected override void Awake() {
    base.Awake();

    DebugUtil.assert(_face != null, "_face is null.");
    DebugUtil.assert(_nameText != null, "_nameText is null.");
    DebugUtil.assert(_text != null, "_text is null.");
    DebugUtil.assert(_background != null, "_background is null.");
    DebugUtil.assert(_readBackground != null, "_readBackground is null.");
    DebugUtil.assert(_indicator != null, "_indicator is null.");

    // Captures the prefab-assigned sprites before any refresh overwrites them; refresh depends on
    // Awake having run first.
    _playerFaceSprite = _face.sprite;
    _unreadBackground = _background.sprite;
  }

  private Sprite getSprite() {
    string referencePath = ResourcePath.getPath(ResourcePath.Reference.CharacterFaceSpriteReference);
    SpriteReferenceTable table = SingletonGameObject<ResourceManager>.instance.load<SpriteReferenceTable>(referencePath);
    Sprite result = null;
    // On a miss TryGetValue leaves result null, so the method returns null and the face is hidden.
    if (table.TryGetValue(data.character.face, out result)) {
      return result;
    }
    return null;
  }

  private void onRead() {
    refresh();
  }
}
