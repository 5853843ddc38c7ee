// Stand-in for UnityEngine.Application (Unity is not here; see README).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        static LogCallback registered;
        public static event LogCallback logMessageReceived;

        public static int targetFrameRate { get; set; } = -1;

        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                // The folder comes from UNITY_PERSISTENT_DATA_PATH or is PersistentData under the
                // working directory, and is created if missing; Unity instead gives a fixed folder
                // per platform.
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Directory.GetCurrentDirectory(), "PersistentData");
                dir = Path.GetFullPath(dir);
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        /// <summary>
        /// Only prints the URL to standard output, where Unity opens it with the platform's browser
        /// or handler.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("[Application.OpenURL] " + url); }

        public static void Quit()
        {
            Console.WriteLine("[Application.Quit]");
            if (EngineLoop.QuitRequested) return;
            EngineLoop.QuitRequested = true;
            foreach (MonoBehaviour mb in EngineLoop.ActiveComponents<MonoBehaviour>()) EngineLoop.Call(mb, "OnApplicationQuit");
        }

        public static void RegisterLogCallback(LogCallback handler) { registered = handler; }

        static bool delivering;

        internal static void Deliver(string condition, string stackTrace, LogType type)
        {
            if (delivering) return;
            delivering = true;
            try
            {
                registered?.Invoke(condition, stackTrace, type);
                logMessageReceived?.Invoke(condition, stackTrace, type);
            }
            finally { delivering = false; }
        }

        internal static void ResetCallbacks() { registered = null; }
    }
}
