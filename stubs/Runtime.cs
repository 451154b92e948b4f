// Stand-in for the Unity engine: time, screen, input, logging, camera, GUI, sound, animation and attributes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 800 by 600, unlike Unity, which reports the real window size.
        /// </summary>
        public static int width { get { return 800; } }
        public static int height { get { return 600; } }
    }

    public enum KeyCode
    {
        None, Escape, Space, Return, Tab,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Mouse0, Mouse1, Mouse2
    }

    public static class Input
    {
        static HashSet<KeyCode> keys_down = new HashSet<KeyCode>();
        static Dictionary<string, float> axes = new Dictionary<string, float>();

        public static Vector3 mousePosition;

        public static bool GetKeyDown(KeyCode key) { return keys_down.Contains(key); }
        /// <summary>
        /// The value set by the host is returned at once with no smoothing, unlike Unity's keyboard
        /// axes, which ease toward their target. An undefined axis gives 0 here, where Unity
        /// throws.
        /// </summary>
        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float value) ? value : 0; }

        /// <summary>Set by the host: the key is down in the next frame.</summary>
        public static void PressKey(KeyCode key) { keys_down.Add(key); }
        /// <summary>Set by the host: the axis keeps this value until set again.</summary>
        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

        internal static void end_frame() { keys_down.Clear(); }
        internal static void clear()
        {
            keys_down.Clear();
            axes.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static void Log(object message) { write(message, LogType.Log); }
        public static void LogError(object message) { write(message, LogType.Error); }
        public static void LogException(Exception exception) { write(exception, LogType.Exception); }
        /// <summary>
        /// Does nothing; in Unity it pauses the editor.
        /// </summary>
        public static void Break() { }

        static void write(object message, LogType type)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
            Application.log(text, type);
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;
        public static event Action quitting;

        /// <summary>
        /// Only raises quitting and the program goes on running, unlike Unity, which closes the
        /// player.
        /// </summary>
        public static void Quit() { quitting?.Invoke(); }

        internal static void log(string text, LogType type) { logMessageReceived?.Invoke(text, "", type); }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main
        {
            get
            {
                return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float units_per_pixel = 2 * orthographicSize / Screen.height;
            Vector3 centre = transform.position;
            return new Vector3(centre.x + (position.x - Screen.width / 2f) * units_per_pixel,
                               centre.y + (position.y - Screen.height / 2f) * units_per_pixel,
                               centre.z + position.z);
        }
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight }

    public class GUIContent
    {
        public string text;
        public GUIContent(string text) { this.text = text; }
    }

    public class GUIStyle
    {
        public bool wordWrap;
        public TextAnchor alignment;
    }

    public class GUISkin
    {
        public GUIStyle box = new GUIStyle();
    }

    /// <summary>
    /// Draws nothing; keeps the boxes of the last frame so that a run can read them.
    /// </summary>
    public static class GUI
    {
        public static GUISkin skin = new GUISkin();
        public static readonly List<GUIContent> boxes = new List<GUIContent>();

        public static void Box(Rect position, GUIContent content) { boxes.Add(content); }
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public class Animator : Behaviour
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();

        public void SetBool(string name, bool value) { parameters[name] = value; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && (bool)v; }
        public float GetFloat(string name) { return parameters.TryGetValue(name, out object v) ? (float)v : 0; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// Only sets the flag, so isPlaying stays true until Stop, while Unity clears it when the
        /// clip ends.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Canvas : Behaviour
    {
    }

    public struct NetworkPlayer
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string menuName;
    }
}
