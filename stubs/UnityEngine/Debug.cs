// Stands in for UnityEngine.Debug: messages go to standard error.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static Logger unityLogger { get; } = new Logger();

		static void Write(string kind, object message) { if (unityLogger.logEnabled) Console.Error.WriteLine(kind + message); }
		public static void Log(object message) { Write("", message); }
		/// <summary>
		/// The context object is ignored here, whereas Unity uses it to tie the message to that
		/// object.
		/// </summary>
		public static void Log(object message, Object context) { Write("", message); }
		public static void LogFormat(string format, params object[] args) { Write("", string.Format(format, args)); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogError(object message, Object context) { Write("Error: ", message); }
		public static void LogErrorFormat(string format, params object[] args) { Write("Error: ", string.Format(format, args)); }
		public static void LogException(Exception exception) { Write("Exception: ", exception); }
		public static void LogException(Exception exception, Object context) { Write("Exception: ", exception); }
	}

	public class Logger
	{
		public bool logEnabled { get; set; } = true;
	}
}
