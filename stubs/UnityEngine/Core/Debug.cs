// Stand-in for UnityEngine.Debug and ILogger: messages printed (warnings and errors to stderr) while logger.logEnabled.
using System;

namespace UnityEngine
{
	public interface ILogger
	{
		bool logEnabled { get; set; }
	}

	internal sealed class Logger : ILogger
	{
		public bool logEnabled { get; set; } = true;
	}

	public static class Debug
	{
		internal static readonly Logger _logger = new Logger();

		public static ILogger logger { get { return _logger; } }

		public static void Log(object message) { write(false, message); }

		public static void LogFormat(string format, params object[] args) { write(false, string.Format(format, args)); }

		public static void LogWarning(object message) { write(true, "Warning: " + message); }

		public static void LogWarningFormat(string format, params object[] args) { write(true, "Warning: " + string.Format(format, args)); }

		public static void LogError(object message) { write(true, "Error: " + message); }

		public static void Assert(bool condition, string message)
		{
			if (!condition) write(true, "Assertion failed: " + message);
		}

		private static void write(bool toError, object message)
		{
			if (!_logger.logEnabled) return;
			if (toError) Console.Error.WriteLine(message);
			else Console.WriteLine(message);
		}
	}
}
