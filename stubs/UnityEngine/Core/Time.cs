// Stand-in for UnityEngine.Time: simulated game time; PlayerLoop.step() adds 1 / Application.targetFrameRate seconds a frame.
namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float smoothDeltaTime { get; internal set; }
		public static int frameCount { get; internal set; }
	}
}
