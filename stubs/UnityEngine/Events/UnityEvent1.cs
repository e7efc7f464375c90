// Stand-in for UnityEngine.Events.UnityEvent<T0>: runtime listeners only (none are stored in assets).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	[Serializable]
	public class UnityEvent<T0>
	{
		[NonSerialized] private List<UnityAction<T0>> _calls;

		public void AddListener(UnityAction<T0> call)
		{
			if (_calls == null) _calls = new List<UnityAction<T0>>();
			_calls.Add(call);
		}

		public void Invoke(T0 arg0)
		{
			if (_calls == null) return;
			foreach (var call in _calls.ToArray()) call(arg0);
		}
	}
}
