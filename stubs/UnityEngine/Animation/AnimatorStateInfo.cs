// Stand-in for UnityEngine.AnimatorStateInfo: a state of the stand-in Animator.
namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		private readonly bool _valid;
		// The parameter whose state this is; null for the entry state.
		private readonly string _parameter;
		private readonly float _normalizedTime;

		internal AnimatorStateInfo(string parameter, float normalizedTime)
		{
			_valid = true;
			_parameter = parameter;
			_normalizedTime = normalizedTime;
		}

		public float normalizedTime { get { return _normalizedTime; } }
		public float length { get { return _valid ? Animator.clipLength : 0f; } }

		// "Chara_Down_Boss" is the state of "toDownBoss"; the entry state is any "…Wait…".
		public bool IsName(string name)
		{
			if (!_valid) return false;
			if (_parameter == null) return name.Contains("Wait");

			int underscore = name.IndexOf('_');
			string stateName = name.Substring(underscore + 1).Replace("_", "");
			string parameterName = _parameter.StartsWith("to", System.StringComparison.Ordinal) ? _parameter.Substring(2) : _parameter;
			return string.Equals(stateName, parameterName, System.StringComparison.OrdinalIgnoreCase);
		}
	}
}
