// Stand-in for Unity's engine: Debug, the log, written to standard output.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Writes log lines to standard output: messages as they are, warnings as "[Warning] ...",
    /// errors as "[Error] ...", exceptions as "[Exception] ...". Drawing calls draw nothing.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(Text(message));

        public static void LogWarning(object message) => Console.WriteLine("[Warning] " + Text(message));

        public static void LogError(object message) => Console.WriteLine("[Error] " + Text(message));

        public static void LogException(Exception exception) => Console.WriteLine("[Exception] " + exception);

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }

        private static string Text(object message) => message?.ToString() ?? "Null";
    }
}
