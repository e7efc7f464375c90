// Stand-in for UnityEngine.EventSystems.RaycastResult (a value copied between events).
namespace UnityEngine.EventSystems
{
	public struct RaycastResult
	{
		public GameObject gameObject { get; set; }
	}
}
