// Stand-in for UnityEngine.Events.UnityEvent: runtime listeners only (none are stored in assets).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	[Serializable]
	public class UnityEvent
	{
		[NonSerialized] private List<UnityAction> _calls;

		public void AddListener(UnityAction call)
		{
			if (_calls == null) _calls = new List<UnityAction>();
			_calls.Add(call);
		}

		public void Invoke()
		{
			if (_calls == null) return;
			foreach (var call in _calls.ToArray()) call();
		}
	}
}
