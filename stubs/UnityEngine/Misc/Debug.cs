// Stand-in for the Unity engine's Debug: messages go to the console (warnings and errors to the error
// stream), exceptions are also handed to the host; the drawing helpers draw nothing.
using System;

namespace UnityEngine
{
	public class Logger
	{
		/// <summary>False silences Debug's messages.</summary>
		public bool logEnabled = true;
	}

	public static class Debug
	{
		public static readonly Logger unityLogger = new Logger();

		public static void Log(object message) { if (unityLogger.logEnabled) Console.Out.WriteLine(message); }
		public static void LogWarning(object message) { if (unityLogger.logEnabled) Console.Error.WriteLine("Warning: " + message); }
		public static void LogError(object message) { if (unityLogger.logEnabled) Console.Error.WriteLine("Error: " + message); }
		public static void LogException(Exception exception)
		{
			Host.Report(exception);
			if (unityLogger.logEnabled) Console.Error.WriteLine(exception);
		}
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}
}
