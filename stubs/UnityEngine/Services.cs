// Stand-in for the Unity engine's services (Resources, scenes, PlayerPrefs, JsonUtility, Input,
// Screen, Application, Handheld, Debug). Not Unity: only the members the game scripts call, plus
// what the host sets or reads in place of the device.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum RuntimePlatform { LinuxPlayer, IPhonePlayer, Android }

    public static class Application
    {
        public static string persistentDataPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "save");
        public static bool isEditor { get; set; }
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;

        /// <summary>The last URL the game asked to open, for the host to read.</summary>
        public static string LastOpenedURL { get; private set; }

        public static void OpenURL(string url) { LastOpenedURL = url; }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }

    /// <summary>The device's vibrator and activity indicator, counted for the host.</summary>
    public static class Handheld
    {
        public static int VibrateCount { get; private set; }
        public static int IndicatorStopCount { get; private set; }

        public static void Vibrate() { VibrateCount++; }
        public static void StopActivityIndicator() { IndicatorStopCount++; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine("[log] " + message); }
        public static void LogError(object message) { Console.WriteLine("[error] " + message); }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// System.Text.Json with IncludeFields fills public fields and properties but not private
        /// fields marked SerializeField, which Unity's JsonUtility does fill.
        /// </summary>
        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true }); }
    }

    public static class Resources
    {
        public static Object Load(string path) { return Engine.LoadAsset(path, null); }
        public static T Load<T>(string path) where T : Object { return Engine.LoadAsset(path, typeof(T)) as T; }
    }

    /// <summary>Kept in a file in persistentDataPath by Save, and read back from it on a new run.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string[]> s_Values;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        private static Dictionary<string, string[]> Values
        {
            get
            {
                if (s_Values == null)
                {
                    s_Values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string[]>();
                }
                return s_Values;
            }
        }

        private static string Get(string key, string type)
        {
            return Values.TryGetValue(key, out var v) && v[0] == type ? v[1] : null;
        }

        private static void Set(string key, string type, string value) { Values[key] = new[] { type, value }; }

        public static int GetInt(string key, int defaultValue = 0)
        {
            var v = Get(key, "int");
            return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture);
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            var v = Get(key, "float");
            return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture);
        }

        public static string GetString(string key, string defaultValue = "") { return Get(key, "string") ?? defaultValue; }
        public static void SetInt(string key, int value) { Set(key, "int", value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, "float", value.ToString("R", CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, "string", value); }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); }

        /// <summary>
        /// Values reach the file only when Save is called, while Unity also writes PlayerPrefs on
        /// its own when the application quits.
        /// </summary>
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    /// <summary>One finger, which the host presses, moves and releases at screen positions.</summary>
    public static class Input
    {
        private static bool s_Down, s_Pressed, s_Released;
        private static Vector2 s_Position, s_FramePosition;

        public static int touchCount { get { return s_Down || s_Released ? 1 : 0; } }
        public static Vector3 mousePosition { get { return s_Position; } }

        public static Touch GetTouch(int index)
        {
            // The index is ignored, so any index returns the one finger even when touchCount is 0,
            // while Unity throws for an index out of range.
            var phase = s_Released ? TouchPhase.Ended : s_Pressed ? TouchPhase.Began : s_Position != s_FramePosition ? TouchPhase.Moved : TouchPhase.Stationary;
            return new Touch { phase = phase, position = s_Position };
        }

        /// <summary>
        /// The button number is ignored, so every button reports the one finger, while in Unity 1
        /// and 2 are the right and middle mouse buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return s_Pressed; }
        public static bool GetMouseButton(int button) { return s_Down; }
        public static bool GetMouseButtonUp(int button) { return s_Released; }

        public static void Press(Vector2 position) { s_Down = s_Pressed = true; s_Position = s_FramePosition = position; }
        public static void Move(Vector2 position) { s_Position = position; }
        public static void Release() { s_Down = false; s_Released = true; }

        internal static void EndFrame()
        {
            s_Pressed = s_Released = false;
            s_FramePosition = s_Position;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal SceneData m_Data;

        internal Scene(SceneData data) { m_Data = data; }

        public string name { get { return m_Data?.m_Name; } }

        public static bool operator ==(Scene a, Scene b) { return a.m_Data == b.m_Data; }
        public static bool operator !=(Scene a, Scene b) { return a.m_Data != b.m_Data; }
        public override bool Equals(object other) { return other is Scene s && s == this; }
        public override int GetHashCode() { return m_Data == null ? 0 : m_Data.GetHashCode(); }
    }

    /// <summary>Scenes load on a later frame from the builder the host registered under their name.</summary>
    public static class SceneManager
    {
        /// <summary>
        /// The mode is ignored, so Single does not unload the other loaded scenes as it does in
        /// Unity.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Engine.QueueSceneOp(sceneName, null); }
        public static AsyncOperation UnloadSceneAsync(string sceneName) { return UnloadSceneAsync(GetSceneByName(sceneName)); }
        public static AsyncOperation UnloadSceneAsync(Scene scene) { return Engine.QueueSceneOp(null, scene.m_Data); }
        public static Scene GetActiveScene() { return new Scene(Engine.s_Active); }
        /// <summary>The first loaded scene of that name: the oldest, when two share it.</summary>
        public static Scene GetSceneByName(string name) { return new Scene(Engine.s_Scenes.FirstOrDefault(s => s.m_Name == name)); }
        public static int sceneCount { get { return Engine.s_Scenes.Count; } }
        public static Scene GetSceneAt(int index) { return new Scene(Engine.s_Scenes[index]); }

        public static bool SetActiveScene(Scene scene)
        {
            if (!Engine.s_Scenes.Contains(scene.m_Data)) return false;
            Engine.s_Active = scene.m_Data;
            return true;
        }
    }
}
