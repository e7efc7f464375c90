// Stand-in for UnityEngine.MonoBehaviour: the base of the game's scripts; coroutines run in PlayerLoop.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return PlayerLoop.startCoroutine(this, routine); }

		public void StopAllCoroutines() { PlayerLoop.stopCoroutines(this); }
	}
}
