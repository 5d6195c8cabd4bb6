// Stand-in for the Unity engine (not the engine): application, levels, prefs, time, input, screen, device info,
// logging, randomness, yield instructions and WWW, as the game's scripts use them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>
        /// Always Android in this stub, whatever machine runs it; Unity reports the platform
        /// actually running.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        /// <summary>
        /// Fixed true here; in Unity this is false in the editor outside play mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }

        public static string persistentDataPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "persistent");

        public static SystemLanguage systemLanguage {
            get {
                SystemLanguage language;
                return Enum.TryParse(CultureInfo.CurrentUICulture.EnglishName.Split(' ')[0], out language) ? language : SystemLanguage.Unknown;
            }
        }

        public static string loadedLevelName { get; set; } = "Boot";

        public static void LoadLevel(string name) { Engine.pendingLevel = name; }

        public static AsyncOperation LoadLevelAsync(string name) {
            Engine.pendingLevel = name;
            return Engine.loading = new AsyncOperation();
        }

        // Writes a blank PNG of the screen's size a frame later.
        public static void CaptureScreenshot(string fileName) {
            // Unlike Unity, which saves the rendered frame, this image is all black, because the
            // zero-filled scanlines are RGB pixels of value 0.
            string path = Path.Combine(persistentDataPath, fileName);
            Engine.later.Add(() => File.WriteAllBytes(path, BlankPng(Screen.width, Screen.height)));
        }

        static byte[] BlankPng(int width, int height) {
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true)) {
                z.Write(new byte[(width * 3 + 1) * height]);
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new byte[13];
            BigEndian(header, 0, width);
            BigEndian(header, 4, height);
            header[8] = 8;
            header[9] = 2;
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Chunk(Stream s, string type, byte[] data) {
            var bytes = new byte[12 + data.Length];
            BigEndian(bytes, 0, data.Length);
            for (int i = 0; i < 4; i++) {
                bytes[4 + i] = (byte)type[i];
            }
            data.CopyTo(bytes, 8);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + data.Length; i++) {
                crc ^= bytes[i];
                for (int k = 0; k < 8; k++) {
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
                }
            }
            BigEndian(bytes, 8 + data.Length, (int)~crc);
            s.Write(bytes);
        }

        internal static void BigEndian(byte[] b, int at, int v) {
            b[at] = (byte)(v >> 24);
            b[at + 1] = (byte)(v >> 16);
            b[at + 2] = (byte)(v >> 8);
            b[at + 3] = (byte)v;
        }
    }

    /// <summary>Kept in a file under persistentDataPath, written by Save and on quit.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string loadedFrom;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, object> Values {
            get {
                if (values == null || loadedFrom != Application.persistentDataPath) {
                    loadedFrom = Application.persistentDataPath;
                    values = new Dictionary<string, object>();
                    if (File.Exists(FilePath)) {
                        foreach (string line in File.ReadAllLines(FilePath)) {
                            string[] p = line.Split('\t');
                            string value = Uri.UnescapeDataString(p[2]);
                            values[Uri.UnescapeDataString(p[1])] = p[0] == "i" ? int.Parse(value) : (object)value;
                        }
                    }
                }
                return values;
            }
        }

        static T Get<T>(string key, T defaultValue) {
            object v;
            return key != null && Values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
        }

        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }

        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }

        public static void SetInt(string key, int value) { Values[key] = value; }

        public static void SetString(string key, string value) { Values[key] = value; }

        public static bool HasKey(string key) { return key != null && Values.ContainsKey(key); }

        public static void Save() {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, Values.Select(p => (p.Value is int ? "i" : "s") + "\t" +
                Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(Convert.ToString(p.Value, CultureInfo.InvariantCulture))));
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public static class Input
    {
        /// <summary>The device's accelerometer; the host sets it.</summary>
        public static Vector3 acceleration { get; set; }
    }

    public static class Screen
    {
        public static int width { get; set; } = 800;
        public static int height { get; set; } = 600;

        /// <summary>
        /// The refresh rate is fixed at 60 here; Unity reports the display's real rate.
        /// </summary>
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
    }

    public struct Resolution
    {
        public int width;
        public int height;
        public int refreshRate;

        public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
    }

    /// <summary>This machine's, where .NET tells them.</summary>
    public static class SystemInfo
    {
        public static string deviceModel { get { return RuntimeInformation.OSArchitecture + " " + RuntimeInformation.FrameworkDescription; } }
        public static string deviceName { get { return Environment.MachineName; } }
        /// <summary>
        /// Always Desktop in this stub, even though the platform above reads Android.
        /// </summary>
        public static DeviceType deviceType { get { return DeviceType.Desktop; } }
        public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
        /// <summary>
        /// A fixed 0 here, where Unity reports the graphics card's memory.
        /// </summary>
        public static int graphicsMemorySize { get { return 0; } }
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20); } }
    }

    public static class Debug
    {
        /// <summary>
        /// The context argument is ignored; each message only goes to the console.
        /// </summary>
        public static void Log(object message, Object context = null) { Console.WriteLine(message); }

        public static void LogWarning(object message, Object context = null) { Console.WriteLine("Warning: " + message); }

        public static void LogError(object message, Object context = null) { Console.WriteLine("Error: " + message); }
    }

    public static class StackTraceUtility
    {
        public static string ExtractStackTrace() { return Environment.StackTrace; }
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        public static float value { get { return (float)random.NextDouble(); } }

        public static int Range(int min, int max) { return max <= min ? min : random.Next(min, max); }

        /// <summary>
        /// Random.NextDouble stays below 1, so max is never returned here, while Unity's float
        /// Range includes max.
        /// </summary>
        public static float Range(float min, float max) { return min + (max - min) * value; }
    }

    public class YieldInstruction
    {
        internal virtual bool keepWaiting { get { return false; } }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        readonly Engine.Routine routine;

        internal Coroutine(Engine.Routine routine) { this.routine = routine; }

        internal override bool keepWaiting { get { return !routine.done; } }
    }

    public class AsyncOperation : YieldInstruction
    {
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }

        internal override bool keepWaiting { get { return !isDone; } }
    }

    /// <summary>A file:// URL is read from disk; http and https are fetched with HttpClient.</summary>
    public class WWW : YieldInstruction
    {
        static HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
        readonly Task<string> task;

        public WWW(string url) {
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) {
                task = Task.Run(() => File.ReadAllText(new Uri(url).LocalPath));
            } else {
                task = Fetch(url);
            }
        }

        static async Task<string> Fetch(string url) {
            using (HttpResponseMessage response = await http.GetAsync(url)) {
                if (!response.IsSuccessStatusCode) {
                    throw new HttpRequestException((int)response.StatusCode + " " + response.ReasonPhrase);
                }
                return await response.Content.ReadAsStringAsync();
            }
        }

        public bool isDone { get { return task.IsCompleted; } }

        public string text { get { return isDone && task.IsCompletedSuccessfully ? task.Result : ""; } }

        public string error {
            get { return isDone && !task.IsCompletedSuccessfully ? task.Exception.GetBaseException().Message : null; }
        }

        internal override bool keepWaiting { get { return !isDone; } }
    }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }

    public enum SystemLanguage { Chinese, Dutch, English, French, German, Italian, Japanese, Korean, Portuguese, Russian, Spanish, Unknown }

    public enum DeviceType { Unknown, Handheld, Console, Desktop }

    public enum TextureFormat { RGB24 = 3, ARGB32 = 5 }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public enum PlayMode { StopSameLayer, StopAll = 4 }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
}
