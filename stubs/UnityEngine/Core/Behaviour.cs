// Stand-in for UnityEngine.Behaviour: a component that can be enabled and disabled (OnEnable/OnDisable).
namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool _enabled = true;
		// OnEnable was sent and no OnDisable since.
		internal bool _enableSent;
		internal bool _started;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				PlayerLoop.enabledChanged(this);
			}
		}

		public bool isActiveAndEnabled { get { return _enableSent; } }
	}
}
