// Stand-in for the Unity engine (not Unity): what the engine gets from the player and the machine
// (Input, Event, Screen, Time, Application) and Debug's console. The host sets the input between
// frames with the stand-in's own calls (PressKey, ReleaseKey, SetKeyWithoutEvent, SetMouseButton,
// mousePosition).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        private static readonly List<Event> events = new List<Event>();

        public static Vector3 mousePosition { get; set; }
        public static Vector2 mouseScrollDelta { get; set; }

        public static bool anyKeyDown { get { return down.Count > 0; } }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static bool GetMouseButton(int button) { return held.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return down.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return up.Contains(KeyCode.Mouse0 + button); }

        /// <summary>Stand-in only: the key goes down before the next frame, with its key event for OnGUI.</summary>
        public static void PressKey(KeyCode key)
        {
            SetKeyWithoutEvent(key, true);
            if (key < KeyCode.Mouse0)
                events.Add(new Event { type = EventType.KeyDown, keyCode = key });
        }

        /// <summary>Stand-in only: the key comes up before the next frame, with its key event for OnGUI.</summary>
        public static void ReleaseKey(KeyCode key)
        {
            SetKeyWithoutEvent(key, false);
            if (key < KeyCode.Mouse0)
                events.Add(new Event { type = EventType.KeyUp, keyCode = key });
        }

        /// <summary>Stand-in only: presses (true) or releases (false) a key with no key event for OnGUI, as macOS does for some keys.</summary>
        public static void SetKeyWithoutEvent(KeyCode key, bool pressed)
        {
            if (pressed ? held.Add(key) : held.Remove(key))
                (pressed ? down : up).Add(key);
        }

        /// <summary>Stand-in only: presses (true) or releases (false) mouse button 0, 1 or 2.</summary>
        public static void SetMouseButton(int button, bool pressed)
        {
            if (pressed)
                PressKey(KeyCode.Mouse0 + button);
            else
                ReleaseKey(KeyCode.Mouse0 + button);
        }

        internal static List<Event> TakeEvents()
        {
            List<Event> taken = new List<Event>(events);
            events.Clear();
            return taken;
        }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
            mouseScrollDelta = Vector2.zero;
        }

        internal static void Reset()
        {
            held.Clear();
            EndFrame();
            events.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public class Event
    {
        public static Event current { get; set; }
        public EventType type;
        public KeyCode keyCode;
        public bool isKey { get { return type == EventType.KeyDown || type == EventType.KeyUp; } }
    }

    public enum EventType
    {
        MouseDown = 0,
        MouseUp = 1,
        MouseMove = 2,
        MouseDrag = 3,
        KeyDown = 4,
        KeyUp = 5,
        ScrollWheel = 6,
        Repaint = 7,
        Layout = 8,
    }

    public static class Screen
    {
        /// <summary>
        /// Settable here, with fixed 1920 by 1080 defaults. In Unity, Screen.width and
        /// Screen.height are read-only and report the real window size.
        /// </summary>
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }

        internal static void Reset()
        {
            deltaTime = 0f;
            time = 0f;
            realtimeSinceStartup = 0f;
            frameCount = 0;
        }
    }

    public static class Application
    {
        /// <summary>
        /// This is only stored here. In Unity it decides whether the player keeps running while the
        /// window is out of focus.
        /// </summary>
        public static bool runInBackground { get; set; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        /// <summary>
        /// Both draw calls do nothing in this stub. In Unity they draw a line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Return = 13,
        Space = 32,
        Quote = 39,
        Comma = 44,
        Minus = 45,
        Period = 46,
        Slash = 47,
        Alpha0 = 48,
        Alpha1 = 49,
        Alpha2 = 50,
        Alpha3 = 51,
        Alpha4 = 52,
        Alpha5 = 53,
        Alpha6 = 54,
        Alpha7 = 55,
        Alpha8 = 56,
        Alpha9 = 57,
        Semicolon = 59,
        Equals = 61,
        LeftBracket = 91,
        Backslash = 92,
        RightBracket = 93,
        BackQuote = 96,
        A = 97,
        B = 98,
        C = 99,
        D = 100,
        E = 101,
        F = 102,
        G = 103,
        H = 104,
        I = 105,
        J = 106,
        K = 107,
        L = 108,
        M = 109,
        N = 110,
        O = 111,
        P = 112,
        Q = 113,
        R = 114,
        S = 115,
        T = 116,
        U = 117,
        V = 118,
        W = 119,
        X = 120,
        Y = 121,
        Z = 122,
        RightShift = 303,
        LeftShift = 304,
        LeftControl = 306,
        LeftCommand = 310,
        Mouse0 = 323,
        Mouse1 = 324,
        Mouse2 = 325,
    }
}
