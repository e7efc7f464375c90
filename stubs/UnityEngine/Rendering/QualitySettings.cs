// Stand-in for UnityEngine.QualitySettings.
namespace UnityEngine
{
	public static class QualitySettings
	{
		public static int vSyncCount { get; set; }
	}
}
