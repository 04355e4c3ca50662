// Stand-in for Unity's runtime services: Time, Input, Application, Screen, Cursor, RenderSettings,
// PlayerPrefs (a plain text file), Debug, LayerMask, the inspector attributes, SceneManager and
// UnityEvent. Only what the game's scripts and the host call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public static class Time
    {
        const float frame = 1f / 60f;
        public static float timeScale = 1f;
        static double t, ut, rt;
        public static float time => (float)t;
        public static float unscaledTime => (float)ut;
        /// <summary>
        /// Real time advances by a fixed sixtieth of a second each frame in this stub, not by the
        /// wall clock as in Unity.
        /// </summary>
        public static float realtimeSinceStartup => (float)rt;
        public static float unscaledDeltaTime => frame;
        public static float fixedDeltaTime = 0.02f;
        internal static bool inFixed;
        /// <summary>
        /// A frame always lasts a sixtieth of a second here, whatever the real frame rate.
        /// </summary>
        public static float deltaTime => inFixed ? fixedDeltaTime : frame * timeScale;
        public static float fixedTime => time;
        internal static void BeginFrame() { t += (double)frame * timeScale; ut += 1.0 / 60; rt += 1.0 / 60; }
        internal static void Reset() { t = ut = rt = 0; timeScale = 1; inFixed = false; }
    }

    public enum KeyCode { None, Escape, K, Space, Return, Backspace, Tab, A, B, C, D, E, F, G, H, I, J, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Alpha0, Alpha1, Alpha2, Alpha3, UpArrow, DownArrow, LeftArrow, RightArrow, Mouse0 }

    public static class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        /// <summary>The host's `key`: the key is down for the next frame.</summary>
        public static void PressKey(KeyCode k) => down.Add(k);
        /// <summary>The host's `axis`.</summary>
        public static void SetAxis(string name, float value) => axes[name] = value;
        public static bool GetKeyDown(KeyCode k) => down.Contains(k);
        /// <summary>
        /// A pressed key counts only for the frame after it was pressed, so GetKey answers like
        /// GetKeyDown; Unity's GetKey stays true for as long as the key is held.
        /// </summary>
        public static bool GetKey(KeyCode k) => down.Contains(k);
        public static float GetAxis(string name) => axes.TryGetValue(name, out var v) ? v : 0f;
        /// <summary>
        /// Gives the host's value, just as GetAxis does; in Unity, GetAxisRaw differs from GetAxis
        /// by leaving out smoothing.
        /// </summary>
        public static float GetAxisRaw(string name) => GetAxis(name);
        internal static void EndFrame() => down.Clear();
        internal static void Clear() { down.Clear(); axes.Clear(); }
    }

    public static class Application
    {
        public static int loadedLevel { get; internal set; }
        public static bool isPlaying => true;
        /// <summary>
        /// Only prints the link in this stub; Unity opens it.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
        public static void Quit()
        {
            Console.WriteLine("Application.Quit");
            Engine.QuitRequested?.Invoke("quit");
        }
        /// <summary>Writes a blank PNG of the screen size times superSize into the working folder.</summary>
        public static void CaptureScreenshot(string filename, int superSize)
        {
            int w = Screen.width * Math.Max(1, superSize), h = Screen.height * Math.Max(1, superSize);
            File.WriteAllBytes(filename, BlankPng(w, h));
            Console.WriteLine($"Screenshot {filename} {w}x{h}");
        }
        static byte[] BlankPng(int w, int h)
        {
            var ms = new MemoryStream();
            ms.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var ihdr = new MemoryStream();
            WriteBE(ihdr, w); WriteBE(ihdr, h);
            ihdr.Write(new byte[] { 8, 2, 0, 0, 0 });
            Chunk(ms, "IHDR", ihdr.ToArray());
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
            {
                var row = new byte[1 + w * 3];
                for (int y = 0; y < h; y++) z.Write(row);
            }
            Chunk(ms, "IDAT", raw.ToArray());
            Chunk(ms, "IEND", new byte[0]);
            return ms.ToArray();
        }
        static void WriteBE(Stream s, int v) { s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v); }
        static void Chunk(Stream s, string type, byte[] data)
        {
            WriteBE(s, data.Length);
            var td = new byte[4 + data.Length];
            for (int i = 0; i < 4; i++) td[i] = (byte)type[i];
            Array.Copy(data, 0, td, 4, data.Length);
            s.Write(td);
            WriteBE(s, (int)Crc(td));
        }
        static uint Crc(byte[] data)
        {
            uint c = 0xFFFFFFFF;
            foreach (byte b in data)
            {
                c ^= b;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
            }
            return c ^ 0xFFFFFFFF;
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1024;
        public static int height { get; private set; } = 576;
        public static bool fullScreen;
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
    }

    public static class Cursor { public static bool visible = true; }

    public static class RenderSettings
    {
        public static Color ambientLight = Color.grey;
        public static bool fog = true;
    }

    /// <summary>Kept in a plain text file (key, type, value a line) that lasts between runs.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        public static string FilePath => Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "PlayerPrefs.txt";

        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                    foreach (var line in File.ReadAllLines(FilePath))
                    {
                        int i = line.IndexOf('\t');
                        if (i > 0) values[line.Substring(0, i)] = line.Substring(i + 1);
                    }
                return values;
            }
        }
        static void Save()
        {
            var lines = new List<string>();
            foreach (var kv in Values) lines.Add(kv.Key + "\t" + kv.Value);
            File.WriteAllLines(FilePath, lines);
        }
        /// <summary>Forgets the cache so the file is read again (for a new run in the same process).</summary>
        public static void Reload() => values = null;

        /// <summary>
        /// Every change is written to the file at once here; Unity keeps changes until
        /// PlayerPrefs.Save is called or the application quits.
        /// </summary>
        public static void SetInt(string key, int value) { Values[key] = "i:" + value.ToString(CultureInfo.InvariantCulture); Save(); }
        public static void SetFloat(string key, float value) { Values[key] = "f:" + value.ToString("R", CultureInfo.InvariantCulture); Save(); }
        public static void SetString(string key, string value) { Values[key] = "s:" + value; Save(); }
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) =>
            Values.TryGetValue(key, out var v) && v.StartsWith("i:") ? int.Parse(v.Substring(2), CultureInfo.InvariantCulture) : defaultValue;
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) =>
            Values.TryGetValue(key, out var v) && v.StartsWith("f:") ? float.Parse(v.Substring(2), CultureInfo.InvariantCulture) : defaultValue;
        public static string GetString(string key, string defaultValue = "") =>
            Values.TryGetValue(key, out var v) && v.StartsWith("s:") ? v.Substring(2) : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Engine.Error(message?.ToString());
    }

    public struct LayerMask
    {
        public int value;
        static readonly Dictionary<string, int> layers = new Dictionary<string, int>
        { { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 } };
        /// <summary>The project's own layers, set up by the host as the project settings would.</summary>
        public static void DefineLayer(string name, int index) => layers[name] = index;
        public static int NameToLayer(string name) => layers.TryGetValue(name, out var i) ? i : -1;
        public static implicit operator int(LayerMask m) => m.value;
    }

    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The load happens at the end of the frame.</summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.RequestScene(sceneBuildIndex);
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase { }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveListener(UnityAction call) => calls.Remove(call);
        public void RemoveAllListeners() => calls.Clear();
        public int GetListenerCount() => calls.Count;
        public void Invoke() { foreach (var c in calls.ToArray()) c(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void RemoveListener(UnityAction<T0> call) => calls.Remove(call);
        public void Invoke(T0 arg) { foreach (var c in calls.ToArray()) c(arg); }
    }
}
