// Stand-in for UnityEngine.EventSystems.BaseEventData.
namespace UnityEngine.EventSystems
{
	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) {}

		/// <summary>
		/// In this stub the setter only stores the value; Unity's setter selects the object through
		/// the event system.
		/// </summary>
		public GameObject selectedObject { get; set; }
	}
}
