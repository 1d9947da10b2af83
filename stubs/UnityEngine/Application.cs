// Stand-in for the Unity engine's Application: paths, platform, language, URLs, quitting and
// scene loading (the loads themselves run in Engine.cs).
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, Unknown
    }

    public static class Application
    {
        /// <summary>Set once the game calls Quit; the start ends then.</summary>
        public static bool QuitRequested { get; private set; }

        /// <summary>Where the game keeps its files: the setting PERSISTENT_DATA_PATH, else PersistentData in the working folder.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Environment.CurrentDirectory, "PersistentData");
                Directory.CreateDirectory(path);
                return Path.GetFullPath(path);
            }
        }

        public static string dataPath { get { return AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/'); } }
        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }
        /// <summary>
        /// Fixed at LinuxPlayer in this stub, whatever the host; Unity reports the platform
        /// actually running.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        /// <summary>
        /// Always English here, whereas Unity reports the device's language.
        /// </summary>
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static int targetFrameRate { get; set; }
        public static string loadedLevelName { get; internal set; }

        public static void LoadLevel(string name) { Engine.RequestLevel(name); }

        public static void OpenURL(string url)
        {
            // Only prints the link; Unity opens it in the device's browser.
            Console.WriteLine("[open url] " + url);
        }

        public static void Quit()
        {
            QuitRequested = true;
            Console.WriteLine("[quit]");
        }

        internal static void Reset() { QuitRequested = false; loadedLevelName = null; }
    }
}
