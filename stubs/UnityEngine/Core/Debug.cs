// Stand-in for the Unity engine's Debug: messages go to the console and into the host's log (Player.Log).
using System;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        /// <summary>
        /// This is fixed at false, whereas Unity gives true in the Editor and in development
        /// builds.
        /// </summary>
        public static bool isDebugBuild => false;

        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        /// <summary>
        /// The context is ignored here, whereas Unity uses it to point at that object from the
        /// Editor's console.
        /// </summary>
        public static void LogError(object message, Object context) => Write(LogType.Error, message);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception);

        // Nothing is drawn in the stand-in.
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }

        internal static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            string line;
            switch (type)
            {
                case LogType.Warning: line = "Warning: " + text; break;
                case LogType.Error: line = "Error: " + text; break;
                case LogType.Exception:
                    var e = message as Exception;
                    line = "Exception: " + (e != null ? e.GetType().Name + ": " + e.Message : text);
                    break;
                default: line = text; break;
            }
            Player.AddLog(line);
            Console.WriteLine(type == LogType.Exception ? "Exception: " + text : line);
        }
    }
}
