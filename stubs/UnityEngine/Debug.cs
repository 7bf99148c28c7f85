// Stand-in for Unity's UnityEngine.Debug: log lines printed to standard output.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
		/// <summary>
		/// Context is ignored here; Unity links the log to it.
		/// </summary>
		public static void LogWarning(object message, Object context) => LogWarning(message);
		public static void LogError(object message) => Console.WriteLine("Error: " + message);
		public static void LogError(object message, Object context) => LogError(message);
		internal static void Exception(Exception e) => Console.WriteLine("Exception: " + e);
	}
}
