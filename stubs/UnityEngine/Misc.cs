// Stand-in for the rest of the Unity engine that the scripts touch: time, keys, screen, log,
// saved data, resources and plain component holders. No renderer, no audio device.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime => EngineHost.step;
    }

    public enum KeyCode { None, A, D, G, H, Comma, Period, LeftArrow, RightArrow, Tab }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        public static bool GetKey(KeyCode key) => held.Contains(key);

        // For the host: a key the user holds down, then lets go.
        public static void Hold(KeyCode key) => held.Add(key);
        public static void Release(KeyCode key) => held.Remove(key);
    }

    public static class Screen
    {
        public static int width = 1024, height = 768;
        public static bool fullScreen;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            // The new size applies at once here; Unity switches resolution when the current frame
            // ends.
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogException(Exception exception) => Console.Error.WriteLine(exception);
    }

    public static class Application
    {
        public static string persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "fencing");
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        /// <summary>
        /// System.Text.Json also writes public properties; Unity's JsonUtility writes fields only.
        /// </summary>
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        // For the host: takes the object out of the scene as a prefab, loadable by name.
        public static GameObject Add(string path, GameObject prefab)
        {
            foreach (var go in prefab.Tree()) EngineHost.live.Remove(go);
            prefabs[path] = prefab;
            return prefab;
        }

        public static T Load<T>(string path) where T : Object =>
            prefabs.TryGetValue(path, out var go) ? go as T ?? go.GetComponent<T>() : null;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute { }

    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }

    public class ScriptableObject : Object { }
    public class Texture2D : Object { }
    public class Material : Object { }
    public class AudioClip : Object { }
    public class Camera : Behaviour { }

    public enum LightShadows { None, Hard, Soft }

    public class Light : Behaviour
    {
        public LightShadows shadows;
    }

    public class MeshRenderer : Component
    {
        public Material material;
    }

    public class Animator : Behaviour
    {
        public string state;
        public void Play(string stateName) => state = stateName;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = clip != null;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip clip) { }
    }
}
