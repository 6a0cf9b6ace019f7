// Stand-in for the Unity engine: Input as static state a test or the host sets; KeyCode, Touch; GUI, GUIUtility, Gizmos (no drawing).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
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
        Delete = 127,
        Keypad0 = 256,
        Keypad1 = 257,
        Keypad2 = 258,
        Keypad3 = 259,
        Keypad4 = 260,
        Keypad5 = 261,
        Keypad6 = 262,
        Keypad7 = 263,
        Keypad8 = 264,
        Keypad9 = 265,
        KeypadPeriod = 266,
        KeypadDivide = 267,
        KeypadMultiply = 268,
        KeypadMinus = 269,
        KeypadPlus = 270,
        KeypadEnter = 271,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        F1 = 282,
        F2 = 283,
        F3 = 284,
        F4 = 285,
        F5 = 286,
        F6 = 287,
        F7 = 288,
        F8 = 289,
        F9 = 290,
        F10 = 291,
        F11 = 292,
        F12 = 293,
        F13 = 294,
        F14 = 295,
        F15 = 296,
        RightShift = 303,
        LeftShift = 304,
        RightControl = 305,
        LeftControl = 306,
        RightAlt = 307,
        LeftAlt = 308,
        Mouse0 = 323,
        Mouse1 = 324,
        Mouse2 = 325,
        Mouse3 = 326,
        Mouse4 = 327,
        Mouse5 = 328,
        Mouse6 = 329
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>
    /// Nothing reads a device: the state is public and a test (or the host) fills it, then clears the
    /// "down"/"up" sets after the frame that should see them (ClearFrameState does that).
    /// </summary>
    public static class Input
    {
        public static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        public static readonly HashSet<int> mouseButtonsHeld = new HashSet<int>();
        public static readonly HashSet<int> mouseButtonsDown = new HashSet<int>();
        public static readonly HashSet<int> mouseButtonsUp = new HashSet<int>();
        public static readonly List<Touch> touchList = new List<Touch>();

        /// <summary>
        /// Settable here, so a test or host can place the pointer; Unity's Input.mousePosition has
        /// only a getter and reports the real pointer.
        /// </summary>
        public static Vector3 mousePosition { get; set; }

        public static Touch[] touches => touchList.ToArray();
        public static int touchCount => touchList.Count;

        /// <summary>
        /// GetKey looks only at keysHeld, so a key added to keysDown alone reads as down but not
        /// held in the same frame, unlike Unity, where a key pressed this frame is also reported by
        /// GetKey.
        /// </summary>
        public static bool GetKey(KeyCode key) => keysHeld.Contains(key);
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static bool GetMouseButton(int button) => mouseButtonsHeld.Contains(button);
        public static bool GetMouseButtonDown(int button) => mouseButtonsDown.Contains(button);
        public static bool GetMouseButtonUp(int button) => mouseButtonsUp.Contains(button);

        /// <summary>Forgets every key, button and touch.</summary>
        public static void ClearFrameState()
        {
            keysDown.Clear();
            keysUp.Clear();
            mouseButtonsDown.Clear();
            mouseButtonsUp.Clear();
        }

        public static void ResetAll()
        {
            ClearFrameState();
            keysHeld.Clear();
            mouseButtonsHeld.Clear();
            touchList.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public static class GUIUtility
    {
        /// <summary>The clipboard, kept in memory.</summary>
        public static string systemCopyBuffer { get; set; } = "";
    }

    public class TextEditor
    {
        public string text { get; set; } = "";
        private int _selectStart;
        private int _selectEnd;

        public void SelectAll() { _selectStart = 0; _selectEnd = text?.Length ?? 0; }

        public void Copy()
        {
            if (string.IsNullOrEmpty(text)) return;
            int start = System.Math.Min(_selectStart, text.Length), end = System.Math.Min(_selectEnd, text.Length);
            if (end > start) GUIUtility.systemCopyBuffer = text.Substring(start, end - start);
        }
    }

    public enum FontStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
        BoldAndItalic = 3
    }

    public enum TextAnchor
    {
        UpperLeft = 0,
        UpperCenter = 1,
        UpperRight = 2,
        MiddleLeft = 3,
        MiddleCenter = 4,
        MiddleRight = 5,
        LowerLeft = 6,
        LowerCenter = 7,
        LowerRight = 8
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; } = Color.black;
    }

    public class GUIStyle
    {
        public GUIStyle() { }

        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
    }

    /// <summary>Immediate-mode GUI: nothing is drawn.</summary>
    public static class GUI
    {
        public static void Label(Rect position, string text, GUIStyle style) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        /// <summary>
        /// These bodies draw nothing in this stub, while Unity draws a wire sphere or a line in the
        /// Scene view with the current Gizmos.color.
        /// </summary>
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}
