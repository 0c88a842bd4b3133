// Stand-in for Unity's device and player services: Screen (a fixed tablet screen), Application (data
// folders under Engine.DataPath, OpenURL shown on the Device), Input (an idle touch screen), Random,
// Handheld (movies), ScreenCapture (blank PNG of the screen size), Resources, LayerMask.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.Headless;

namespace UnityEngine
{
    public enum FullScreenMovieControlMode
    {
        Full = 0,
        Minimal = 1,
        CancelOnInput = 2,
        Hidden = 3
    }

    public enum FullScreenMovieScalingMode
    {
        None = 0,
        AspectFit = 1,
        AspectFill = 2,
        Fill = 3
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed values; Unity reports the real display's size and density.
        /// </summary>
        public static int width { get { return 2048; } }
        public static int height { get { return 1536; } }
        public static float dpi { get { return 264f; } }
    }

    public static class Application
    {
        public static string persistentDataPath { get { return Folder("persistent"); } }
        public static string temporaryCachePath { get { return Folder("cache"); } }
        public static string dataPath { get { return Folder("data"); } }

        public static string productName { get { return Environment.GetEnvironmentVariable("PLAYER_PRODUCT_NAME") ?? "Viewer"; } }
        /// <summary>
        /// Identifier, version and engine version are fixed strings; Unity reports them from the
        /// build.
        /// </summary>
        public static string identifier { get { return "com.example.viewer"; } }
        public static string version { get { return "1.0"; } }
        public static string unityVersion { get { return "2019.4.40f1"; } }
        public static bool isPlaying { get { return true; } }
        public static bool isFocused { get { return true; } }
        /// <summary>
        /// Only stored; in Unity, setting it throttles the frame rate.
        /// </summary>
        public static int targetFrameRate { get; set; } = -1;

        private static string Folder(string name)
        {
            string path = Path.Combine(Engine.DataPath, name);
            Directory.CreateDirectory(path);
            return path;
        }

        public static void OpenURL(string url)
        {
            // Nothing is opened; Unity hands the URL to the system browser.
            Device.Show("open url " + url);
        }

        public static void CaptureScreenshot(string filename)
        {
            ScreenCapture.CaptureScreenshot(filename);
        }

        public static void CaptureScreenshot(string filename, int superSize)
        {
            ScreenCapture.CaptureScreenshot(filename, superSize);
        }
    }

    public static class ScreenCapture
    {
        public static void CaptureScreenshot(string filename)
        {
            CaptureScreenshot(filename, 1);
        }

        // Writes a blank PNG of the screen's size; a relative name goes to persistentDataPath, as on devices.
        public static void CaptureScreenshot(string filename, int superSize)
        {
            // Unlike Unity, this writes a blank image rather than the rendered frame, and writes
            // it at once rather than at the end of the frame.
            string path = Path.IsPathRooted(filename) ? filename : Path.Combine(Application.persistentDataPath, filename);
            int scale = Math.Max(1, superSize);
            Texture2D blank = new Texture2D(Screen.width * scale, Screen.height * scale);
            string folder = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(folder)) { Directory.CreateDirectory(folder); }
            File.WriteAllBytes(path, blank.EncodeToPNG());
            Device.Show("screenshot " + path);
        }
    }

    public static class Handheld
    {
        public static bool PlayFullScreenMovie(string path) { return PlayFullScreenMovie(path, Color.black, FullScreenMovieControlMode.Full, FullScreenMovieScalingMode.AspectFit); }
        public static bool PlayFullScreenMovie(string path, Color bgColor) { return PlayFullScreenMovie(path, bgColor, FullScreenMovieControlMode.Full, FullScreenMovieScalingMode.AspectFit); }
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode) { return PlayFullScreenMovie(path, bgColor, controlMode, FullScreenMovieScalingMode.AspectFit); }

        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
        {
            // No movie plays and the result is always true; Unity plays the file.
            string file = path != null && path.StartsWith("file://", StringComparison.Ordinal) ? path.Substring(7) : path;
            if (file != null && File.Exists(file))
            {
                Device.Show("play movie " + path + " (" + new FileInfo(file).Length + " bytes)");
            }
            else
            {
                Device.Show("play movie " + path);
            }
            return true;
        }
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public float deltaTime { get; set; }
    }

    // The touch screen is driven through the headless player's commands, so raw input stays idle.
    public static class Input
    {
        /// <summary>
        /// Always zero touches; Unity reports the real touches.
        /// </summary>
        public static int touchCount { get { return 0; } }
        public static Touch[] touches { get { return new Touch[0]; } }
    }

    public static class Random
    {
        private static System.Random _random = new System.Random();

        public static float value { get { return (float)_random.NextDouble(); } }

        public static int seed
        {
            set { _random = new System.Random(value); }
        }

        public static int Range(int min, int max)
        {
            if (max <= min) { return min; }
            return _random.Next(min, max);
        }

        public static float Range(float min, float max)
        {
            return min + (float)_random.NextDouble() * (max - min);
        }

        public static Quaternion rotation { get { return Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f)); } }
    }

    public sealed class AsyncOperation : YieldInstruction
    {
        public bool isDone { get { return true; } }
        public float progress { get { return 1f; } }
        public int priority { get; set; }
    }

    public static class Resources
    {
        public static AsyncOperation UnloadUnusedAssets()
        {
            // Collection runs at once and the returned operation is already done; Unity unloads
            // asynchronously.
            GC.Collect();
            return new AsyncOperation();
        }

        /// <summary>
        /// Always null here; Unity loads the asset from the project's Resources folders.
        /// </summary>
        public static T Load<T>(string path) where T : Object { return null; }
        public static Object Load(string path) { return null; }
    }

    public struct LayerMask
    {
        private static readonly Dictionary<string, int> Layers = new Dictionary<string, int>
        {
            { "Default", 0 },
            { "TransparentFX", 1 },
            { "Ignore Raycast", 2 },
            { "Water", 4 },
            { "UI", 5 },
            { "Gui3d", 8 }
        };

        private int _mask;

        public int value { get { return _mask; } set { _mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask._mask; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { _mask = intVal }; }

        public static int NameToLayer(string layerName)
        {
            int layer;
            // Names come from this fixed table, not from the project's layer settings as in Unity;
            // an unknown name gives -1 in both.
            return layerName != null && Layers.TryGetValue(layerName, out layer) ? layer : -1;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        /// <summary>
        /// Fixed name and loaded state; Unity reports the scene actually loaded.
        /// </summary>
        public string name { get { return "Main"; } }
        public bool isLoaded { get { return true; } }
    }
}

namespace UnityEngine.SocialPlatforms
{
    // Named by the app's usings only.
    public interface ILocalUser
    {
    }
}
