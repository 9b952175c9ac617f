// Stand-in for UnityEngine.Screen, QualitySettings and Cursor (Unity engine): a 1920x1080 full-screen display with a few
// common modes, Unity's six default quality levels plus the game's seventh ("Custom", set through the options' own
// antialiasing and shadow values; Ultra stays the default), and the settings the game writes, answered back (the cursor's
// visibility is only set).
namespace UnityEngine
{
    public enum ShadowQuality { Disable = 0, HardOnly = 1, All = 2 }
    public enum ShadowResolution { Low = 0, Medium = 1, High = 2 }

    public static class Screen
    {
        static int w = 1920, h = 1080;
        static readonly int[,] modes = { { 1280, 720 }, { 1366, 768 }, { 1600, 900 }, { 1920, 1080 } };

        public static int width => w;
        public static int height => h;
        public static bool fullScreen { get; set; } = true;

        public static Resolution currentResolution => new Resolution { width = w, height = h, refreshRate = 60 };

        public static Resolution[] resolutions
        {
            get
            {
                var list = new Resolution[modes.GetLength(0)];
                for (int i = 0; i < list.Length; i++) list[i] = new Resolution { width = modes[i, 0], height = modes[i, 1], refreshRate = 60 };
                return list;
            }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            if (width <= 0 || height <= 0) return;
            w = width; h = height; fullScreen = fullscreen;
        }
    }

    public static class QualitySettings
    {
        static readonly string[] levelNames = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra", "Custom" };
        // Per level, as in a new Unity project: MSAA samples, shadows, shadow resolution.
        static readonly int[] levelAA = { 0, 0, 0, 2, 4, 4, 4 };
        static readonly ShadowQuality[] levelShadows = { ShadowQuality.Disable, ShadowQuality.Disable, ShadowQuality.HardOnly, ShadowQuality.All, ShadowQuality.All, ShadowQuality.All, ShadowQuality.All };
        static readonly ShadowResolution[] levelShadowRes = { ShadowResolution.Low, ShadowResolution.Low, ShadowResolution.Low, ShadowResolution.Medium, ShadowResolution.High, ShadowResolution.High, ShadowResolution.High };
        static int level = 5;

        public static int antiAliasing { get; set; } = levelAA[levelNames.Length - 1];
        public static ShadowQuality shadows { get; set; } = levelShadows[levelNames.Length - 1];
        public static ShadowResolution shadowResolution { get; set; } = levelShadowRes[levelNames.Length - 1];

        public static int GetQualityLevel() { return level; }
        public static void SetQualityLevel(int index) { SetQualityLevel(index, true); }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            if (index < 0 || index >= levelNames.Length) return;
            level = index;
            antiAliasing = levelAA[index];
            shadows = levelShadows[index];
            shadowResolution = levelShadowRes[index];
        }
    }

    public static class Cursor
    {
        public static bool visible;
    }
}
