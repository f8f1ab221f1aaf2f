// Plain stand-in for the Unity engine (UnityEngine): Debug, log lines on standard output (a line repeated in a row prints once).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        static readonly object s_Lock = new object();
        static string s_LastLine;

        public static void Log(object message)
        {
            Print("Log: " + Text(message), true);
        }

        public static void LogWarning(object message)
        {
            Print("Warning: " + Text(message), true);
        }

        public static void LogError(object message)
        {
            Print("Error: " + Text(message), true);
        }

        /// <summary>
        /// Here nothing is drawn, while Unity shows the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end)
        {
        }

        internal static void Print(string line, bool skipRepeat)
        {
            lock (s_Lock)
            {
                if (skipRepeat && line == s_LastLine)
                {
                    return;
                }
                s_LastLine = line;
                Console.Out.WriteLine(line);
            }
        }

        internal static void ResetRepeat()
        {
            lock (s_Lock)
            {
                s_LastLine = null;
            }
        }

        static string Text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }
    }
}
