// Stand-in for UnityEngine.Application (Unity engine): persistentDataPath (a folder that the environment variable
// UNITY_PERSISTENT_DATA_PATH can point elsewhere), platform, system language, Quit and the log callback.
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, LinuxPlayer = 13 }

    public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity3d", productName);
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// Fixed in this stub; Unity reads the product name from the player settings.
        /// </summary>
        public static string productName => "Game";
        /// <summary>
        /// Always Linux in this stub, unlike Unity, which reports the platform it runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

        public static SystemLanguage systemLanguage
        {
            get
            {
                string lang = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
                foreach (SystemLanguage l in Enum.GetValues(typeof(SystemLanguage)))
                {
                    var culture = l.ToString();
                    try { if (new CultureInfo(lang).EnglishName.StartsWith(culture)) return l; } catch (CultureNotFoundException) { }
                }
                return lang == "iv" ? SystemLanguage.English : SystemLanguage.Unknown;
            }
        }

        public static void Quit() { StandIn.Engine.quitRequested = true; }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }
    }
}
