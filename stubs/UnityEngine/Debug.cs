// Stand-in for the Unity engine's Debug: messages go to the console (standard error, so the screen
// print on standard output stays readable); lines are not drawn.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>The setting UNITY_LOG=0 silences Log and LogWarning.</summary>
        static readonly bool s_quiet = Environment.GetEnvironmentVariable("UNITY_LOG") == "0";

        public static void Log(object message) { if (!s_quiet) Console.Error.WriteLine(message); }
        public static void LogWarning(object message) { if (!s_quiet) Console.Error.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }
}
