// Plain stand-in for the Unity engine (UnityEngine): Application (level loading through the host's scene builder, calls to the web page).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace UnityEngine
{
    public static class Application
    {
        // level index = the order in which the builder was first asked for each name
        static readonly List<string> s_Levels = new List<string>();

        public static string loadedLevelName { get; private set; }

        // loads at once: the scene's objects go (but DontDestroyOnLoad ones), the builder makes the new ones,
        // they are awoken, then OnLevelWasLoaded(index) is sent
        public static void LoadLevel(string name)
        {
            if (Engine.SceneBuilder == null)
            {
                Debug.LogError("Level '" + name + "' couldn't be loaded because no scene builder is set.");
                return;
            }
            Engine.LevelLoadCount++;
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (go.transform.parent == null && !go.m_KeepOnLoad)
                {
                    Engine.DestroyNow(go);
                }
            }
            loadedLevelName = name;
            int index = s_Levels.IndexOf(name);
            if (index < 0)
            {
                s_Levels.Add(name);
                index = s_Levels.Count - 1;
            }
            Engine.IsBuildingScene = true;
            try
            {
                Engine.SceneBuilder(name);
            }
            catch (Exception e)
            {
                Engine.ReportException(e);
            }
            finally
            {
                Engine.FinishBuild();
            }
            Engine.Broadcast("OnLevelWasLoaded", index);
        }

        public static void ExternalCall(string functionName, params object[] args)
        {
            StringBuilder line = new StringBuilder("ExternalCall: ").Append(functionName).Append('(');
            for (int i = 0; args != null && i < args.Length; i++)
            {
                if (i > 0)
                {
                    line.Append(", ");
                }
                line.Append(Script(args[i]));
            }
            Debug.Print(line.Append(')').ToString(), false);
        }

        public static void ExternalEval(string script)
        {
            Debug.Print("ExternalEval: " + script, false);
        }

        internal static void ResetLevels()
        {
            s_Levels.Clear();
            loadedLevelName = null;
        }

        // an argument written as JavaScript: numbers and booleans bare, the rest as a quoted string
        static string Script(object arg)
        {
            if (arg == null)
            {
                return "null";
            }
            if (arg is bool b)
            {
                return b ? "true" : "false";
            }
            if (arg.GetType().IsPrimitive && arg is IFormattable number)
            {
                return number.ToString(null, CultureInfo.InvariantCulture);
            }
            string s = arg.ToString();
            return "\"" + s.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n").Replace("\r", "\\r") + "\"";
        }
    }
}
