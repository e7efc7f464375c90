// Stand-in for UnityEngine.UI.InputField: holds the text; typing comes from the player.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class InputField : Selectable
	{
		[Serializable]
		public class SubmitEvent : UnityEvent<string> {}

		[SerializeField] private int m_CharacterLimit = 0;
		[SerializeField] private SubmitEvent m_OnEndEdit = new SubmitEvent();
		[SerializeField] protected string m_Text = string.Empty;

		// As Unity: null becomes empty, and a positive limit cuts the text.
		public string text
		{
			get { return m_Text; }
			set
			{
				if (value == null) value = string.Empty;
				m_Text = m_CharacterLimit > 0 && value.Length > m_CharacterLimit ? value.Substring(0, m_CharacterLimit) : value;
			}
		}

		public int characterLimit { get { return m_CharacterLimit; } set { m_CharacterLimit = Math.Max(0, value); } }
		public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }
	}
}
