// Stand-in for Unity's runtime services (not the Unity engine): time, input set by the host, screen, an
// orthographic camera, prefs in memory, log, quit, resources and scenes registered by the host.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime;
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1;
        public static float time;
    }

    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<string> held = new HashSet<string>();
        static HashSet<string> now = new HashSet<string>();
        static HashSet<string> before = new HashSet<string>();

        /// <summary>Host: sets an axis such as "Horizontal".</summary>
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;

        /// <summary>Host: presses or releases a button such as "Jump"; the next frame sees it.</summary>
        public static void SetButton(string buttonName, bool down)
        {
            if (down)
            {
                held.Add(buttonName);
            }
            else
            {
                held.Remove(buttonName);
            }
        }

        internal static void NextFrame()
        {
            before = now;
            now = new HashSet<string>(held);
        }

        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var value) ? value : 0;
        public static bool GetButton(string buttonName) => now.Contains(buttonName);
        public static bool GetButtonDown(string buttonName) => now.Contains(buttonName) && !before.Contains(buttonName);
        public static bool GetButtonUp(string buttonName) => !now.Contains(buttonName) && before.Contains(buttonName);
    }

    public static class Screen
    {
        public static int width = 1920;
        public static int height = 1080;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public Rect rect = new Rect(0, 0, 1, 1);

        public static Camera main => Object.FindObjectsOfType<Camera>() is var cameras && cameras.Length > 0
            ? Array.Find(cameras, c => c.CompareTag("MainCamera")) : null;

        public float aspect => Screen.width * rect.width / (Screen.height * rect.height);

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var center = transform.position;
            return new Vector3((position.x - center.x) / (2 * orthographicSize * aspect) + 0.5f,
                (position.y - center.y) / (2 * orthographicSize) + 0.5f, position.z - center.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            var center = transform.position;
            return new Vector3(center.x + (position.x - 0.5f) * 2 * orthographicSize * aspect,
                center.y + (position.y - 0.5f) * 2 * orthographicSize, center.z + position.z);
        }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static float GetFloat(string key, float defaultValue = 0) => values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static void SetFloat(string key, float value) => values[key] = value;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine("[log] " + message);
        public static void LogWarning(object message) => Console.WriteLine("[warning] " + message);
        public static void LogError(object message) => Console.Error.WriteLine("[error] " + message);
        public static void LogException(Exception exception) => Console.Error.WriteLine("[exception] " + exception);
    }

    public static class Application
    {
        public static int targetFrameRate;

        public static void Quit() => Engine.Quit = true;
    }

    public static class QualitySettings
    {
        public static int vSyncCount;
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// <summary>Host: registers an asset under the name the scripts load it by.</summary>
        public static void Add(string path, Object asset) => assets[path] = asset;

        public static Object Load(string path) => assets.TryGetValue(path, out var asset) ? asset : null;
        public static T Load<T>(string path) where T : Object => Load(path) as T;
    }

    public class Animator : Behaviour
    {
        [NonSerialized] readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out var value) && value;
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Behaviour
    {
        public Color color = Color.white;
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        /// <summary>What was played, for the host to print: clip name and loudness, or muted.</summary>
        public static readonly List<string> Played = new List<string>();

        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        public bool mute;

        public void Play() => Played.Add(Describe(clip, 1) + (loop ? " (loop)" : ""));
        public void PlayOneShot(AudioClip clip, float volumeScale) => Played.Add(Describe(clip, volumeScale));

        string Describe(AudioClip played, float scale) => $"{played?.name} {(mute ? "muted" : (volume * scale).ToString("0.00"))}";
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static string active;

        /// <summary>Host: registers the code that builds a scene.</summary>
        public static void AddScene(string name, Action build) => scenes[name] = build;

        public static Scene GetActiveScene() => new Scene { name = active };

        public static void LoadScene(string sceneName) => Engine.PendingScene = sceneName;

        internal static void Build(string name)
        {
            active = name;
            scenes[name]();
        }
    }
}
