// Stand-in for UnityEngine.Application: frame rate, data folder and language from the environment, OpenURL printed.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public static int targetFrameRate { get; set; } = -1;

		// $PERSISTENT_DATA_PATH, else ./persistent; made if missing.
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path)) path = Path.Combine(Directory.GetCurrentDirectory(), "persistent");
				path = Path.GetFullPath(path);
				Directory.CreateDirectory(path);
				return path;
			}
		}

		// Japanese unless $SYSTEM_LANGUAGE names another member.
		public static SystemLanguage systemLanguage
		{
			get
			{
				string name = Environment.GetEnvironmentVariable("SYSTEM_LANGUAGE");
				SystemLanguage language;
				if (!string.IsNullOrEmpty(name) && Enum.TryParse(name, true, out language) && Enum.IsDefined(typeof(SystemLanguage), language)) return language;
				return SystemLanguage.Japanese;
			}
		}

		public static bool isShowingSplashScreen { get { return false; } }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }

		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
	}
}
