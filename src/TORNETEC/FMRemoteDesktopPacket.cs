/*
 * Defines the data shapes and lookup tables for sending input to a remote desktop. These are a
 * serialisable packet carrying mouse position, scroll, button and keyboard state, a key-plus-event
 * pair, and two enums giving a numeric key code per key name on macOS and Windows. A table also
 * turns a typed character into the Unity KeyCode(s) needed to produce it. Nothing here holds state
 * between calls. In that table an unshifted character maps to one key, and a shifted character
 * maps to its base key followed by a Shift key, e.g. '?' gives Slash then RightShift.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TORNETEC
{
    /// <summary>
    /// Acts only as a container with no instance members, so callers use its nested types and
    /// static members directly.
    /// </summary>
    public class FMRemoteDesktopPacket
    {
        /// <summary>
        /// Input remote packet structure to be serialised to JSON and sent across the network to the hosted remote device.
        /// </summary>
        [Serializable]
        public struct RemotePacket
        {
            /// <summary>
            /// Pointer position carried to the remote side; this struct does not fix its units or
            /// range, so sender and receiver must agree on them.
            /// </summary>
            public Vector2 MousePosition;
            /// <summary>
            /// Scroll amount on two axes, kept separate from the pointer position so both can
            /// travel in one packet.
            /// </summary>
            public Vector2 MouseScroll;
            /// <summary>
            /// MouseKey, MouseKeyState and MouseClick are Int16, so a value coming from an int
            /// needs an explicit cast and must fit in -32768..32767.
            /// </summary>
            public Int16 MouseKey;
            public Int16 MouseKeyState;
            public Int16 MouseClick;
            /// <summary>
            /// A single UTF-16 character; RemoteKeyCode_Dictionary_ASCII can turn it into the
            /// KeyCodes to press, and reading a character absent from that table with the indexer
            /// throws KeyNotFoundException, so TryGetValue is the path for unknown input.
            /// </summary>
            public char KeyboardKey;
            /// <summary>
            /// Keyboard state held apart from MouseKeyState, so one packet can report a key and a
            /// mouse button at the same time.
            /// </summary>
            public Int16 KeyState;

            /// <summary>
            /// Because this is a struct, the constructor has to assign all seven fields; parameters
            /// map one-to-one in declaration order.
            /// </summary>
            public RemotePacket(Vector2 inputMousePosition, Vector2 inputMouseScroll, Int16 inputMouseKey, Int16 inputMouseKeyState, Int16 inputMouseClick, char inputKeyboardKey, Int16 inputKeyState)
            {
                MousePosition = inputMousePosition;
                MouseScroll = inputMouseScroll;
                MouseKey = inputMouseKey;
                MouseKeyState = inputMouseKeyState;
                MouseClick = inputMouseClick;
                KeyboardKey = inputKeyboardKey;
                KeyState = inputKeyState;
            }
        }

        /// <summary>
        /// A simple key event struct representing the KeyCode and EventType, used with ASCII input mode
        /// </summary>
        public struct RemoteKeyEvent
        {
            /// <summary>
            /// Unlike RemotePacket this struct has no [Serializable] attribute, so Unity will not
            /// serialise it as a field of another serialised object; it is a plain in-memory pair.
            /// </summary>
            public KeyCode key;
            /// <summary>
            /// Unity's EventType, so a press and a release of the same key are told apart by values
            /// such as EventType.KeyDown and EventType.KeyUp.
            /// </summary>
            public EventType eventType;

            /// <summary>
            /// A simple key event struct representing the KeyCode and EventType, used with ASCII input mode
            /// </summary>
            public RemoteKeyEvent(KeyCode inputKey, EventType inputEventType)
            {
                key = inputKey;
                eventType = inputEventType;
            }
        }

        /// <summary>
        /// mac OSX Keys
        /// </summary>
        public enum RemoteKeyCode_OSX
        {
            /// <summary>
            /// Member names mirror Unity KeyCode names (Alpha1, LeftBracket, BackQuote), so a
            /// KeyCode can be matched to an entry by name; the numbers are in no running order (A =
            /// 0, S = 1, D = 2), so no arithmetic can convert between keys.
            /// </summary>
            Backspace = 51,
            Tab = 48,
            Return = 36,
            Escape = 53,
            Space = 49,
            Quote = 39,
            Comma = 43,
            Minus = 27,
            Equals = 24,
            Period = 47,
            Slash = 44,
            Alpha1 = 18,
            Alpha2 = 19,
            Alpha3 = 20,
            Alpha4 = 21,
            Alpha5 = 23,
            Alpha6 = 22,
            Alpha7 = 26,
            Alpha8 = 28,
            Alpha9 = 25,
            Alpha0 = 29,
            Semicolon = 41,
            LeftBracket = 33,
            Backslash = 42,
            RightBracket = 30,
            BackQuote = 50,
            /// <summary>
            /// A is 0, which is also the default value of this enum, so an uninitialised
            /// RemoteKeyCode_OSX field reads as A.
            /// </summary>
            A = 0x0,
            B = 11,
            C = 8,
            D = 2,
            E = 14,
            F = 3,
            G = 5,
            H = 4,
            I = 34,
            J = 38,
            K = 40,
            L = 37,
            M = 46,
            N = 45,
            O = 31,
            P = 35,
            Q = 12,
            R = 15,
            S = 1,
            T = 17,
            U = 32,
            V = 9,
            W = 13,
            X = 7,
            Y = 16,
            Z = 6,
            LeftArrow = 123,
            RightArrow = 124,
            DownArrow = 125,
            UpArrow = 126,
            Keypad1 = 83,
            Keypad2 = 84,
            Keypad3 = 85,
            Keypad4 = 86,
            Keypad5 = 87,
            Keypad6 = 88,
            Keypad7 = 89,
            Keypad8 = 91,
            Keypad9 = 92,
            Keypad0 = 82,
            Delete = 117,
            KeypadPeriod = 65,
            KeypadDivide = 75,
            KeypadMultiply = 67,
            KeypadMinus = 78,
            KeypadPlus = 69,
            KeypadEnter = 76,
            Insert = 45,
            Home = 115,
            End = 119,
            PageUp = 116,
            PageDown = 121,
            F1 = 122,
            F2 = 120,
            F3 = 99,
            F4 = 118,
            F5 = 96,
            F6 = 97,
            F7 = 98,
            F8 = 100,
            F9 = 101,
            F10 = 109,
            F11 = 103,
            F12 = 111,
            Numlock = 144,
            CapsLock = 57,
            ScrollLock = 145,
            LeftShift = 56,
            RightShift = 60,
            /// <summary>
            /// RightControl and LeftControl share one value, so turning that number back into a
            /// name yields only one of them; the same holds for the six Meta, Command and Apple
            /// members below.
            /// </summary>
            RightControl = 59,
            LeftControl = 59,
            LeftAlt = 58,
            RightAlt = 61,
            LeftMeta = 55,
            RightMeta = 55,
            LeftCommand = 55,
            RightCommand = 55,
            LeftApple = 55,
            RightApple = 55
        }

        /// <summary>
        /// Windows Keys
        /// </summary>
        public enum RemoteKeyCode_WIN
        {
            /// <summary>
            /// Windows counterpart of RemoteKeyCode_OSX with mostly the same member names; here A–Z
            /// run consecutively from 0x41 to 0x5A and Alpha0–Alpha9 from 48 to 57.
            /// </summary>
            Backspace = 8,
            Tab = 9,
            /// <summary>
            /// Clear, Pause and Plus exist only in this enum, so looking these names up in
            /// RemoteKeyCode_OSX finds nothing.
            /// </summary>
            Clear = 12,
            Return = 13,
            Pause = 19,
            Escape = 27,
            Space = 32,
            Quote = 222,
            Comma = 188,
            Minus = 189,
            Plus = 61,
            Equals = 187,
            Period = 190,
            Slash = 191,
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
            Semicolon = 186,
            LeftBracket = 219,
            Backslash = 220,
            RightBracket = 221,
            BackQuote = 192,
            A = 0x41,
            B = 0x42,
            C = 0x43,
            D = 0x44,
            E = 0x45,
            F = 0x46,
            G = 0x47,
            H = 0x48,
            I = 0x49,
            J = 0x4A,
            K = 0x4B,
            L = 0x4C,
            M = 0x4D,
            N = 0x4E,
            O = 0x4F,
            P = 0x50,
            Q = 0x51,
            R = 0x52,
            S = 0x53,
            T = 0x54,
            U = 0x55,
            V = 0x56,
            W = 0x57,
            X = 0x58,
            Y = 0x59,
            Z = 0x5A,
            Delete = 46,
            Keypad0 = 96,
            Keypad1 = 97,
            Keypad2 = 98,
            Keypad3 = 99,
            Keypad4 = 100,
            Keypad5 = 101,
            Keypad6 = 102,
            Keypad7 = 103,
            Keypad8 = 104,
            Keypad9 = 105,
            KeypadPeriod = 110,
            KeypadDivide = 111,
            KeypadMultiply = 106,
            KeypadMinus = 109,
            KeypadPlus = 107,
            KeypadEnter = 108,
            UpArrow = 38,
            DownArrow = 40,
            RightArrow = 39,
            LeftArrow = 37,
            Insert = 45,
            Home = 36,
            End = 35,
            PageUp = 33,
            PageDown = 34,
            F1 = 112,
            F2 = 113,
            F3 = 114,
            F4 = 115,
            F5 = 116,
            F6 = 117,
            F7 = 118,
            F8 = 119,
            F9 = 120,
            F10 = 121,
            F11 = 122,
            F12 = 123,
            Numlock = 144,
            CapsLock = 20,
            ScrollLock = 145,
            RightShift = 161,
            LeftShift = 160,
            RightControl = 163,
            LeftControl = 162,
            RightAlt = 165,
            LeftAlt = 164,
            LeftWindows = 91, //left command is same in OSX
            RightWindows = 92, //right command is same in OSX
            /// <summary>
            /// LeftCommand and RightApple are aliases of the Windows key values, so they give the
            /// same numbers as LeftWindows and RightWindows; the other macOS-style names
            /// (RightCommand, LeftApple, the Meta keys) have no member here.
            /// </summary>
            LeftCommand = LeftWindows,
            RightApple = RightWindows
        }

        /// <summary>
        /// Some Mac Keys are missing special combining character events with input.text and Input.KeyDown/Up. To mitigate those issues, we filter all F1~F12 Keys and some Joystick keycodes if we're going to input type the Shift ASCII keys.
        /// </summary>
        public static List<KeyCode> MacMissingKeyCodesFilter()
        {
            // A new list is built on every call, so a caller may modify the result without
            // affecting later calls.
            List<KeyCode> macMissingKeyCodes = new List<KeyCode>();
            // Walks the cached keyCodesReference array of every KeyCode value rather than calling
            // Enum.GetValues each time.
            foreach (KeyCode k in keyCodesReference)
            {
                // Tests run on the lower-cased ToString name, so every check below is a
                // case-insensitive substring match.
                string kStr = k.ToString().ToLower();
                // A name is kept only if it is longer than one character and contains none of the
                // listed fragments. Single letters drop out by length; None, Mouse and Joystick
                // codes drop out by name; F1–F15 drop out because their own fragment is in them.
                // Any other name containing such a fragment is dropped as well. Traced: Alpha5
                // becomes "alpha5", passes and is added; F5 becomes "f5" and is skipped; A becomes
                // "a" and fails the length test.
                if (kStr.Length > 1 &&
                    !kStr.Contains("none") &&
                    !kStr.Contains("mouse") &&
                    !kStr.Contains("joystick") &&
                    !kStr.Contains("f1") &&
                    !kStr.Contains("f2") &&
                    !kStr.Contains("f3") &&
                    !kStr.Contains("f4") &&
                    !kStr.Contains("f5") &&
                    !kStr.Contains("f6") &&
                    !kStr.Contains("f7") &&
                    !kStr.Contains("f8") &&
                    !kStr.Contains("f9") &&
                    !kStr.Contains("f10") &&
                    !kStr.Contains("f11") &&
                    !kStr.Contains("f12") &&
                    !kStr.Contains("f13") &&
                    !kStr.Contains("f14") &&
                    !kStr.Contains("f15"))
                {
                    macMissingKeyCodes.Add(k);
                }
            }
            // The result keeps the order of keyCodesReference.
            return macMissingKeyCodes;
        }

        //OSX to WIN ASCII conversion from this reference of ASCII
        //https://ss64.com/ascii.html
        private static readonly Array keyCodesReference = Enum.GetValues(typeof(KeyCode));//store ref to avoid continuously allocating memory to GetValues

        //ASCII to Unity KeyCode(s) lookup
        public static readonly Dictionary<Char, KeyCode[]> RemoteKeyCode_Dictionary_ASCII = new Dictionary<Char, KeyCode[]>()
        {
            //numbers and shifts
            {'1',new KeyCode[]{KeyCode.Alpha1}},
            {'2',new KeyCode[]{KeyCode.Alpha2}},
            {'3',new KeyCode[]{KeyCode.Alpha3}},
            {'4',new KeyCode[]{KeyCode.Alpha4}},
            {'5',new KeyCode[]{KeyCode.Alpha5}},
            {'6',new KeyCode[]{KeyCode.Alpha6}},
            {'7',new KeyCode[]{KeyCode.Alpha7}},
            {'8',new KeyCode[]{KeyCode.Alpha8}},
            {'9',new KeyCode[]{KeyCode.Alpha9}},
            {'0',new KeyCode[]{KeyCode.Alpha0}},
            {'!',new KeyCode[]{KeyCode.Alpha1,KeyCode.RightShift}},
            {'@',new KeyCode[]{KeyCode.Alpha2,KeyCode.RightShift}},
            {'#',new KeyCode[]{KeyCode.Alpha3,KeyCode.RightShift}},
            {'$',new KeyCode[]{KeyCode.Alpha4,KeyCode.RightShift}},
            {'%',new KeyCode[]{KeyCode.Alpha5,KeyCode.RightShift}},
            {'^',new KeyCode[]{KeyCode.Alpha6,KeyCode.RightShift}},
            {'&',new KeyCode[]{KeyCode.Alpha7,KeyCode.RightShift}},
            {'*',new KeyCode[]{KeyCode.Alpha8,KeyCode.RightShift}},
            {'(',new KeyCode[]{KeyCode.Alpha9,KeyCode.RightShift}},
            {')',new KeyCode[]{KeyCode.Alpha0,KeyCode.RightShift}},
            {'a',new KeyCode[]{KeyCode.A}},
            {'b',new KeyCode[]{KeyCode.B}},
            {'c',new KeyCode[]{KeyCode.C}},
            {'d',new KeyCode[]{KeyCode.D}},
            {'e',new KeyCode[]{KeyCode.E}},
            {'f',new KeyCode[]{KeyCode.F}},
            {'g',new KeyCode[]{KeyCode.G}},
            {'h',new KeyCode[]{KeyCode.H}},
            {'i',new KeyCode[]{KeyCode.I}},
            {'j',new KeyCode[]{KeyCode.J}},
            {'k',new KeyCode[]{KeyCode.K}},
            {'l',new KeyCode[]{KeyCode.L}},
            {'m',new KeyCode[]{KeyCode.M}},
            {'n',new KeyCode[]{KeyCode.N}},
            {'o',new KeyCode[]{KeyCode.O}},
            {'p',new KeyCode[]{KeyCode.P}},
            {'q',new KeyCode[]{KeyCode.Q}},
            {'r',new KeyCode[]{KeyCode.R}},
            {'s',new KeyCode[]{KeyCode.S}},
            {'t',new KeyCode[]{KeyCode.T}},
            {'u',new KeyCode[]{KeyCode.U}},
            {'v',new KeyCode[]{KeyCode.V}},
            {'w',new KeyCode[]{KeyCode.W}},
            {'x',new KeyCode[]{KeyCode.X}},
            {'y',new KeyCode[]{KeyCode.Y}},
            {'z',new KeyCode[]{KeyCode.Z}},
            {'A',new KeyCode[]{KeyCode.A,KeyCode.LeftShift}},
            {'B',new KeyCode[]{KeyCode.B,KeyCode.LeftShift}},
            {'C',new KeyCode[]{KeyCode.C,KeyCode.LeftShift}},
            {'D',new KeyCode[]{KeyCode.D,KeyCode.LeftShift}},
            {'E',new KeyCode[]{KeyCode.E,KeyCode.LeftShift}},
            {'F',new KeyCode[]{KeyCode.F,KeyCode.LeftShift}},
            {'G',new KeyCode[]{KeyCode.G,KeyCode.LeftShift}},
            {'H',new KeyCode[]{KeyCode.H,KeyCode.LeftShift}},
            {'I',new KeyCode[]{KeyCode.I,KeyCode.LeftShift}},
            {'J',new KeyCode[]{KeyCode.J,KeyCode.LeftShift}},
            {'K',new KeyCode[]{KeyCode.K,KeyCode.LeftShift}},
            {'L',new KeyCode[]{KeyCode.L,KeyCode.LeftShift}},
            {'M',new KeyCode[]{KeyCode.M,KeyCode.LeftShift}},
            {'N',new KeyCode[]{KeyCode.N,KeyCode.LeftShift}},
            {'O',new KeyCode[]{KeyCode.O,KeyCode.LeftShift}},
            {'P',new KeyCode[]{KeyCode.P,KeyCode.LeftShift}},
            {'Q',new KeyCode[]{KeyCode.Q,KeyCode.LeftShift}},
            {'R',new KeyCode[]{KeyCode.R,KeyCode.LeftShift}},
            {'S',new KeyCode[]{KeyCode.S,KeyCode.LeftShift}},
            {'T',new KeyCode[]{KeyCode.T,KeyCode.LeftShift}},
            {'U',new KeyCode[]{KeyCode.U,KeyCode.LeftShift}},
            {'V',new KeyCode[]{KeyCode.V,KeyCode.LeftShift}},
            {'W',new KeyCode[]{KeyCode.W,KeyCode.LeftShift}},
            {'X',new KeyCode[]{KeyCode.X,KeyCode.LeftShift}},
            {'Y',new KeyCode[]{KeyCode.Y,KeyCode.LeftShift}},
            {'Z',new KeyCode[]{KeyCode.Z,KeyCode.LeftShift}},
            {'-',new KeyCode[]{KeyCode.Minus}},
            {'_',new KeyCode[]{KeyCode.Minus,KeyCode.RightShift}},
            {'=',new KeyCode[]{KeyCode.Equals}},
            {'+',new KeyCode[]{KeyCode.Equals,KeyCode.RightShift}},
            {'`',new KeyCode[]{KeyCode.BackQuote}},
            {'~',new KeyCode[]{KeyCode.BackQuote,KeyCode.RightShift}},
            {'[',new KeyCode[]{KeyCode.LeftBracket}},
            {'{',new KeyCode[]{KeyCode.LeftBracket,KeyCode.RightShift}},
            {']',new KeyCode[]{KeyCode.RightBracket}},
            {'}',new KeyCode[]{KeyCode.RightBracket,KeyCode.RightShift}},
            {'\\',new KeyCode[]{KeyCode.Backslash}},
            {'|',new KeyCode[]{KeyCode.Backslash,KeyCode.RightShift}},
            {';',new KeyCode[]{KeyCode.Semicolon}},
            {':',new KeyCode[]{KeyCode.Semicolon,KeyCode.RightShift}},
            {'\'',new KeyCode[]{KeyCode.Quote}},
            {'"',new KeyCode[]{KeyCode.Quote,KeyCode.RightShift}},
            {',',new KeyCode[]{KeyCode.Comma}},
            {'<',new KeyCode[]{KeyCode.Comma,KeyCode.RightShift}},
            {'.',new KeyCode[]{KeyCode.Period}},
            {'>',new KeyCode[]{KeyCode.Period,KeyCode.RightShift}},
            {'/',new KeyCode[]{KeyCode.Slash}},
            {'?',new KeyCode[]{KeyCode.Slash,KeyCode.RightShift}},
            {' ',new KeyCode[]{KeyCode.Space}},
            {'\n',new KeyCode[]{KeyCode.Return}}
        };
    }
}
