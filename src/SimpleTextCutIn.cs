/*
 * Cut-in exposing a serialized Text component, asserted present on Awake, for callers to fill.
 */
using UnityEngine;
using UnityEngine.UI;

public class SimpleTextCutIn : AbstractCutIn
{
	[SerializeField]
	Text _text;
	public Text text { get { return _text; } }

	protected override void Awake()
	{
		base.Awake();

		DebugUtil.assert(_text, "_text is null.");
	}
}
