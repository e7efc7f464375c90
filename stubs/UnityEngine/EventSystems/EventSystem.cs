// Stand-in for UnityEngine.EventSystems.EventSystem.
namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		/// <summary>
		/// Null until assigned here, where Unity sets it once an event system is enabled.
		/// </summary>
		public static EventSystem current { get; set; }
	}
}
