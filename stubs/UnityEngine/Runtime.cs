// Stand-in for the Unity engine (UnityEngine): Application, Time, Input, Screen, Debug and its
// logger, coroutines' yield instructions, JsonUtility, the Android bridge and the inspector
// attributes, holding only the members the game client calls.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    /// <summary>
    /// Imitates the Unity runtime members the client calls, printing to the console what a device
    /// would show or do; time and key presses come from PlayerLoop.
    /// </summary>
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Application {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static string persistentDataPath { get; set; } = "";
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// This only prints the link, whereas Unity opens it in the system's browser or handler.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("[OpenURL] " + url);
        public static void Quit() => PlayerLoop.Quit();
        internal static void RaiseLog(string condition, string stackTrace, LogType type) =>
            logMessageReceived?.Invoke(condition, stackTrace, type);
    }

    public static class Time {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float realtimeSinceStartup => (float) PlayerLoop.RealTime;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
    }

    public enum KeyCode { None = 0, Escape = 27 }

    public static class Input {
        public static bool GetKeyDown(KeyCode key) => PlayerLoop.keysDown.Contains(key);
        public static Gyroscope gyro { get; } = new Gyroscope();
    }

    // The device's gyroscope: the attitude stays level unless set.
    public class Gyroscope {
        public bool enabled { get; set; }
        public Quaternion attitude { get; set; } = Quaternion.identity;
    }

    public static class Screen {
        /// <summary>
        /// These are fixed portrait sizes that can be set, whereas Unity's Screen.width and height
        /// are read-only and report the real display.
        /// </summary>
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }

    public static class SystemInfo {
        /// <summary>
        /// This is always false, so code that checks it never turns to the gyroscope, whereas Unity
        /// reports what the device has.
        /// </summary>
        public static bool supportsGyroscope => false;
    }

    public interface ILogHandler {
        void LogFormat(LogType logType, Object context, string format, params object[] args);
        void LogException(Exception exception, Object context);
    }

    public interface ILogger : ILogHandler {
        ILogHandler logHandler { get; set; }
        bool logEnabled { get; set; }
        LogType filterLogType { get; set; }
        bool IsLogTypeAllowed(LogType logType);
        void Log(LogType logType, object message);
        void Log(LogType logType, object message, Object context);
        void Log(LogType logType, string tag, object message);
        void Log(LogType logType, string tag, object message, Object context);
        void Log(object message);
        void Log(string tag, object message);
        void Log(string tag, object message, Object context);
        void LogWarning(string tag, object message);
        void LogWarning(string tag, object message, Object context);
        void LogError(string tag, object message);
        void LogError(string tag, object message, Object context);
        void LogFormat(LogType logType, string format, params object[] args);
        void LogException(Exception exception);
    }

    public static class Debug {
        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogException(Exception e) => Write(LogType.Exception, e);
        static void Write(LogType type, object message) {
            Console.WriteLine($"[{type}] {message}");
            Application.RaiseLog(message?.ToString(), Environment.StackTrace, type);
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitUntil : IEnumerator {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public object Current => null;
        public bool MoveNext() => !predicate();
        public void Reset() { }
    }

    public class AsyncOperation : YieldInstruction {
        volatile bool done;
        public bool isDone => done;
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        internal void Complete() {
            progress = 1f;
            done = true;
        }
    }

    public static class Resources {
        public static AsyncOperation UnloadUnusedAssets() {
            // The operation is done at once and nothing is unloaded, whereas Unity frees unused
            // assets over later frames.
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }
    }

    // The Android host app is not here: what is sent to it is printed, and static fields are
    // values that can be set.
    public class AndroidJavaClass : IDisposable {
        static readonly Dictionary<string, object> statics = new Dictionary<string, object>();
        readonly string className;
        public AndroidJavaClass(string className) { this.className = className; }
        public T GetStatic<T>(string fieldName) =>
            statics.TryGetValue(className + "." + fieldName, out var v) ? (T) Convert.ChangeType(v, typeof(T)) : default;
        public static void SetStatic(string className, string fieldName, object value) => statics[className + "." + fieldName] = value;
        public void CallStatic(string methodName, params object[] args) =>
            Console.WriteLine($"[Android] {className}.{methodName}({string.Join(", ", args)})");
        public void Dispose() { }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class RuntimeInitializeOnLoadMethodAttribute : Attribute {
        public RuntimeInitializeOnLoadMethodAttribute() { }
        public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType) { }
    }
    public enum RuntimeInitializeLoadType { AfterSceneLoad = 0, BeforeSceneLoad = 1 }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public abstract class PropertyAttribute : Attribute { }
    public class HeaderAttribute : PropertyAttribute {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }
    public class TooltipAttribute : PropertyAttribute {
        public readonly string tooltip;
        public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
    }
    public class TextAreaAttribute : PropertyAttribute {
        public TextAreaAttribute() { }
        /// <summary>
        /// The line counts are dropped, whereas Unity's TextAreaAttribute keeps them as minLines
        /// and maxLines.
        /// </summary>
        public TextAreaAttribute(int minLines, int maxLines) { }
    }
    public class MultilineAttribute : PropertyAttribute {
        public MultilineAttribute() { }
        public MultilineAttribute(int lines) { }
    }
    public class RangeAttribute : PropertyAttribute {
        public readonly float min, max;
        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }
}
