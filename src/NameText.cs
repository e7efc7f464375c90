/*
 * Shows a target GameObject's name in a UI Text, once at Start and, when updateAlways is set,
 * every frame after that. If no Text is assigned, it falls back to one on the same object.
 */
using UnityEngine;
using UnityEngine.UI;

public class NameText : MonoBehaviour
{
	//--------------------------------------------------------------------------------
	// For Inspector.
	//--------------------------------------------------------------------------------
	[SerializeField] private bool _updateAlways = false;
	public bool updateAlways { get { return _updateAlways; } set { _updateAlways = value; } }

	[SerializeField] private GameObject _target = null;
	public GameObject target { get { return _target; } set { _target = value; } }

	[SerializeField] private Text _text = null;
	public Text text { get { return _text; } set { _text = value; } }

	//--------------------------------------------------------------------------------
	// Life cycle.
	//--------------------------------------------------------------------------------
	private void Awake()
	{
		if(_text == null) {
			// Awake runs before Start, so the fallback is in place for the first refresh.
			_text = GetComponent<Text>();
		}
	}
	//--------------------------------------------------------------------------------
	private void Start()
	{
		refresh();
	}
	//--------------------------------------------------------------------------------
	private void Update()
	{
		// Off by default, so renames made after Start are not shown.
		if(!_updateAlways) { return; }
		refresh();
	}

	//--------------------------------------------------------------------------------
	// Privates.
	//--------------------------------------------------------------------------------
		private void refresh()
		{
			// With either reference missing, the text keeps its previous content.
			if(_text == null || _target == null) { return; }
			_text.text = _target.name;
		}
}
