// Stand-in for the Unity engine: runtime services (Debug log, Time, Screen, Input, Application).
using System;

namespace UnityEngine
{
    // One line per call on standard output: [Log] / [Warning] / [Error].
    public static class Debug
    {
        public static void Log(object message) { Console.Out.WriteLine("[Log] " + message); }
        /// <summary>
        /// The context is dropped; in Unity it links the console entry to that object.
        /// </summary>
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Console.Out.WriteLine("[Warning] " + message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Console.Out.WriteLine("[Error] " + message); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception exception) { Engine.LogException(exception); }
    }

    public static class Time
    {
        internal static float _deltaTime;
        internal static float _unscaledDeltaTime;
        internal static double _timeD;
        internal static float _unscaledTime;
        internal static int _frameCount;

        public static float deltaTime { get { return _deltaTime; } }
        public static float unscaledDeltaTime { get { return _unscaledDeltaTime; } }
        public static float time { get { return (float)_timeD; } }
        public static float unscaledTime { get { return _unscaledTime; } }
        /// <summary>
        /// Sums the step sizes like unscaledTime; Unity's value is wall-clock time, which also runs
        /// between frames.
        /// </summary>
        public static float realtimeSinceStartup { get { return _unscaledTime; } }
        public static int frameCount { get { return _frameCount; } }
        public static float timeScale { get; set; } = 1f;

        internal static void Reset()
        {
            _deltaTime = 0f;
            _unscaledDeltaTime = 0f;
            _timeD = 0.0;
            _unscaledTime = 0f;
            _frameCount = 0;
            timeScale = 1f;
        }
    }

    public static class Screen
    {
        internal static int _width = 1024;
        internal static int _height = 768;

        public static int width { get { return _width; } }
        public static int height { get { return _height; } }
    }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    // Set by EngineHost (MouseDown/MouseMove/MouseUp, SetTouches). Button down/up flags last until the end of the next frame.
    public static class Input
    {
        internal static Vector3 _mousePosition;
        internal static bool _held;
        internal static bool _down;
        internal static bool _up;
        internal static Touch[] _touches = new Touch[0];

        public static Vector3 mousePosition { get { return _mousePosition; } }
        public static Touch[] touches { get { return (Touch[])_touches.Clone(); } }
        public static int touchCount { get { return _touches.Length; } }
        public static Touch GetTouch(int index) { return _touches[index]; }
        /// <summary>
        /// Only button 0 is ever reported; Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && _held; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && _down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && _up; }

        internal static void Reset()
        {
            _mousePosition = Vector3.zero;
            _held = false;
            _down = false;
            _up = false;
            _touches = new Touch[0];
        }
    }

    public static class Application
    {
        public static string persistentDataPath { get { return EngineHost.PersistentDataPath; } }

        public static void OpenURL(string url)
        {
            // Prints the link instead of opening it in a browser as Unity does.
            Console.Out.WriteLine("[Application] OpenURL " + url);
        }
    }
}
