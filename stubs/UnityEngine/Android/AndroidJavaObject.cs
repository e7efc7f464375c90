// Stand-in for UnityEngine.AndroidJavaObject: the device answers exactly the Java calls the scripts make
// (engine-surface.md "Exact Android (Java) calls"); any other call throws, as a missing Java method would.
using System;
using System.IO;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		// The Java class name, and for a java.io.File its path, for a java.lang.Class the class it names.
		private readonly string _className;
		private readonly string _value;

		internal AndroidJavaObject(string className, string value)
		{
			_className = className;
			_value = value;
		}

		public FieldType GetStatic<FieldType>(string fieldName)
		{
			switch (_className + "." + fieldName)
			{
				case "android.os.Build$VERSION.SDK_INT":
					int sdkInt;
					return (FieldType)(object)(int.TryParse(Environment.GetEnvironmentVariable("ANDROID_SDK_INT"), out sdkInt) ? sdkInt : 28);
				case "com.unity3d.player.UnityPlayer.currentActivity":
					return (FieldType)(object)new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity", null);
			}
			throw noSuch("NoSuchFieldError", fieldName);
		}

		public FieldType Get<FieldType>(string fieldName)
		{
			if (_className == "android.content.pm.ApplicationInfo" && fieldName == "targetSdkVersion")
			{
				return (FieldType)(object)28;
			}
			throw noSuch("NoSuchFieldError", fieldName);
		}

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
		{
			switch (_className + "." + methodName)
			{
				case "java.lang.Class.forName":
					return (ReturnType)(object)new AndroidJavaObject("java.lang.Class", (string)args[0]);
				case "jp.jalratia.androidutil.AndroidUtil.deleteCache":
					return (ReturnType)(object)deleteCache(((AndroidJavaObject)args[0])._value, (int)args[1]);
			}
			throw noSuch("NoSuchMethodError", methodName);
		}

		public ReturnType Call<ReturnType>(string methodName, params object[] args)
		{
			if (_className == "com.unity3d.player.UnityPlayerActivity")
			{
				switch (methodName)
				{
					case "getApplicationInfo": return (ReturnType)(object)new AndroidJavaObject("android.content.pm.ApplicationInfo", null);
					case "getFilesDir": return (ReturnType)(object)folder("files");
					case "getExternalFilesDir": return (ReturnType)(object)folder("external");
					case "getCacheDir": return (ReturnType)(object)folder("cache");
					case "getExternalCacheDir": return (ReturnType)(object)folder("external-cache");
				}
			}
			else if (_className == "java.lang.Class" && methodName == "cast")
			{
				// Casting the activity to Context gives a new handle to the same activity.
				var value = (AndroidJavaObject)args[0];
				return (ReturnType)(object)new AndroidJavaObject(value._className, value._value);
			}
			else if (_className == "java.io.File" && methodName == "getAbsolutePath")
			{
				return (ReturnType)(object)_value;
			}
			throw noSuch("NoSuchMethodError", methodName);
		}

		public void Dispose() {}

		// The app's folders are made when first asked for, as Android does.
		private static AndroidJavaObject folder(string name)
		{
			string path = Path.GetFullPath(Path.Combine(Application.persistentDataPath, name));
			Directory.CreateDirectory(path);
			return new AndroidJavaObject("java.io.File", path);
		}

		// The game's plugin: deletes the files under dir last written at least elapsedDays days ago.
		private static int deleteCache(string dir, int elapsedDays)
		{
			int count = 0;
			if (!Directory.Exists(dir)) return count;
			DateTime limit = DateTime.Now.AddDays(-elapsedDays);
			foreach (var file in new DirectoryInfo(dir).GetFiles("*", SearchOption.AllDirectories))
			{
				if (file.LastWriteTime <= limit)
				{
					file.Delete();
					count++;
				}
			}
			return count;
		}

		private Exception noSuch(string error, string name)
		{
			return new Exception("java.lang." + error + ": " + _className + "." + name);
		}
	}
}
