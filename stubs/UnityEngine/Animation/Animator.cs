// Stand-in for UnityEngine.Animator without its controller asset (DESIGN.md "Animator"): every clip
// lasts 0.5 s of game time, the entry state's clip starting when the animator wakes; raising a `to…`
// bool or setting a trigger plays that parameter's state once, and then the animator is back in its
// entry state, except that a `toDown…` state holds. Worked out when asked, from Time.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		internal const float clipLength = 0.5f;

		private readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
		// The parameter whose state is playing; null in the entry state.
		private string _state;
		// Time.time when the current state was entered.
		private float _stateTime;
		// First frame seen with the playing state at its end; -1 before.
		private int _endFrame = -1;

		private void Awake() { _stateTime = Time.time; }

		// A downed character stays down until another state is entered.
		private bool holds { get { return _state != null && _state.StartsWith("toDown", System.StringComparison.Ordinal); } }

		public bool GetBool(string name)
		{
			bool value;
			return _bools.TryGetValue(name, out value) && value;
		}

		public void SetBool(string name, bool value)
		{
			bool raised = value && !GetBool(name);
			_bools[name] = value;
			if (raised && name.StartsWith("to", System.StringComparison.Ordinal))
			{
				enter(name);
			}
		}

		public void SetTrigger(string name) { enter(name); }

		public void ResetTrigger(string name) {}

		public bool IsInTransition(int layerIndex) { return false; }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			update();
			float normalizedTime = (Time.time - _stateTime) / clipLength;
			if (_state != null && !holds)
			{
				normalizedTime = _endFrame >= 0 ? 1f : Mathf.Min(normalizedTime, 1f);
			}
			return new AnimatorStateInfo(_state, normalizedTime);
		}

		// No transition is ever running, so there is no next state.
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }

		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) { return new AnimatorClipInfo[] { new AnimatorClipInfo() }; }

		public AnimatorClipInfo[] GetNextAnimatorClipInfo(int layerIndex) { return new AnimatorClipInfo[0]; }

		private void enter(string parameter)
		{
			_state = parameter;
			_stateTime = Time.time;
			_endFrame = -1;
		}

		// A state holds normalizedTime 1 for the frame it is first seen ended and one frame more.
		private void update()
		{
			if (_state == null || holds) return;
			if (_endFrame < 0)
			{
				if (Time.time - _stateTime >= clipLength - 0.0001f) _endFrame = Time.frameCount;
			}
			else if (Time.frameCount > _endFrame + 1)
			{
				_state = null;
				_stateTime = Time.time;
				_endFrame = -1;
			}
		}
	}
}
