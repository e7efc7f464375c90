// Stand-in for UnityEngine.AndroidJavaClass: a handle to a Java class of the stand-in device.
namespace UnityEngine
{
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className, null) {}
	}
}
