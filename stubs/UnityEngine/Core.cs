// Stand-in for UnityEngine (the Unity engine): values, time, input, logging, saves, resources and attributes,
// with only the members that the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z = 0)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 1e-5f ? this * (1 / magnitude) : new Vector3(0, 0, 0);

        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1, 1, 1);
    }

    public struct LayerMask
    {
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => Math.Min(Math.Max(value, min), max);

        public static int CeilToInt(float f) => (int)Math.Ceiling(f);
    }

    /// <summary>
    /// Members take consecutive values from 0, not Unity's key codes, such as 8 for Backspace.
    /// </summary>
    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9
    }

    public static class Time
    {
        /// <summary>
        /// Every frame lasts the fixed 0.05 s of Engine.Step, whereas Unity's delta varies from
        /// frame to frame.
        /// </summary>
        public static float deltaTime => Engine.Step;
        public static float timeSinceLevelLoad => Engine.Now - Engine.LevelLoadTime;
    }

    // True for the one frame in which the host applies a click or a key.
    public static class Input
    {
        public static bool anyKeyDown => Engine.Click || Engine.Key != KeyCode.None;
        public static Vector3 mousePosition => Engine.Pointer;

        /// <summary>
        /// Only the left button (0) can report a press.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && Engine.Click;

        public static bool GetKeyDown(KeyCode key) => Engine.Key == key;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogError(object message) => Console.Error.WriteLine(message);
    }

    public static class Application
    {
        /// <summary>
        /// Ends the host's frame loop and command reading instead of closing a player.
        /// </summary>
        public static void Quit() => Engine.Quitting = true;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour Owner;
        internal IEnumerator Routine;
        internal int After;
        internal float Due;
        internal AsyncOperation Operation;
    }

    public class AsyncOperation
    {
        internal string Load;
        internal string Unload;

        /// <summary>
        /// Stays 0 until done; Unity's climbs and holds at 0.9 while activation is not allowed.
        /// </summary>
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    // Keeps its keys in a JSON file beside the build, so that the next run sees this run's saves.
    public static class PlayerPrefs
    {
        /// <summary>
        /// The file is read on every call and rewritten on every set, while Unity holds changes in
        /// memory until they are saved.
        /// </summary>
        private static Dictionary<string, string> Read() => File.Exists(Engine.PrefsFile)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(Engine.PrefsFile))
            : new Dictionary<string, string>();

        private static void Write(string key, string value)
        {
            Dictionary<string, string> prefs = Read();
            prefs[key] = value;
            File.WriteAllText(Engine.PrefsFile, JsonSerializer.Serialize(prefs));
        }

        public static bool HasKey(string key) => Read().ContainsKey(key);

        public static int GetInt(string key) => Read().TryGetValue(key, out string v) ? int.Parse(v, CultureInfo.InvariantCulture) : 0;

        public static string GetString(string key) => Read().TryGetValue(key, out string v) ? v : "";

        public static void SetInt(string key, int value) => Write(key, value.ToString(CultureInfo.InvariantCulture));

        public static void SetString(string key, string value) => Write(key, value);
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            if (!Engine.Prefabs.TryGetValue(path, out GameObject prefab))
                return null;
            return prefab as T ?? prefab.GetComponent(typeof(T)) as T;
        }

        /// <summary>
        /// Already done, and unloads nothing.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true, progress = 1 };
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type Type;

        public RequireComponent(Type type)
        {
            Type = type;
        }
    }
}
