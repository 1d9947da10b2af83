// Stand-in for the Unity engine's Input and TouchScreenKeyboard. There is no device: the start and
// the tests feed taps, swipes, keys and typed text through Tap, Swipe, PressKey and Type, which play
// out over the next frames. The mouse follows the first touch, as Unity maps it on a phone.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { None = 0, Escape = 27, Return = 13, Space = 32 }

    public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }

    public struct Touch
    {
        public int fingerId { get; internal set; }
        public Vector2 position { get; internal set; }
        public Vector2 deltaPosition { get; internal set; }
        public float deltaTime { get; internal set; }
        public TouchPhase phase { get; internal set; }
    }

    public static class Input
    {
        static readonly Queue<Touch[]> s_frames = new Queue<Touch[]>();
        static readonly Queue<KeyCode> s_keys = new Queue<KeyCode>();
        static Touch[] s_touches = new Touch[0];
        static KeyCode s_keyDown;
        static Vector3 s_mouse;

        public static int touchCount { get { return s_touches.Length; } }
        public static Touch GetTouch(int index) { return s_touches[index]; }
        public static Vector3 mousePosition { get { return s_mouse; } }

        public static bool GetMouseButtonDown(int button) { return button == 0 && touchCount > 0 && s_touches[0].phase == TouchPhase.Began; }
        public static bool GetMouseButton(int button) { return button == 0 && touchCount > 0 && s_touches[0].phase != TouchPhase.Ended && s_touches[0].phase != TouchPhase.Canceled; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && touchCount > 0 && s_touches[0].phase == TouchPhase.Ended; }
        public static bool GetKeyDown(KeyCode key) { return key == s_keyDown && key != KeyCode.None; }

        /// <summary>A finger down and up at a screen point (pixels, origin bottom left).</summary>
        public static void Tap(Vector2 point)
        {
            s_frames.Enqueue(new[] { Make(point, Vector2.zero, TouchPhase.Began) });
            s_frames.Enqueue(new[] { Make(point, Vector2.zero, TouchPhase.Ended) });
        }

        /// <summary>A finger moved from one screen point to another over the given seconds.</summary>
        public static void Swipe(Vector2 from, Vector2 to, float seconds)
        {
            int steps = Mathf.Max(2, Mathf.RoundToInt(seconds / Engine.FrameTime));
            Vector2 last = from;
            s_frames.Enqueue(new[] { Make(from, Vector2.zero, TouchPhase.Began) });
            for (int i = 1; i <= steps; i++)
            {
                Vector2 p = Vector2.Lerp(from, to, (float)i / steps);
                s_frames.Enqueue(new[] { Make(p, p - last, i == steps ? TouchPhase.Ended : TouchPhase.Moved) });
                last = p;
            }
        }

        public static void PressKey(KeyCode key) { s_keys.Enqueue(key); }

        /// <summary>Text typed into the open on-screen keyboard.</summary>
        public static void Type(string text) { TouchScreenKeyboard.Type(text); }

        /// <summary>Whether gestures or keys are still waiting to be played out.</summary>
        public static bool Busy { get { return s_frames.Count > 0 || s_keys.Count > 0; } }

        static Touch Make(Vector2 p, Vector2 delta, TouchPhase phase)
        {
            return new Touch { position = p, deltaPosition = delta, deltaTime = Engine.FrameTime, phase = phase };
        }

        internal static void BeginFrame()
        {
            s_touches = s_frames.Count > 0 ? s_frames.Dequeue() : new Touch[0];
            s_keyDown = s_keys.Count > 0 ? s_keys.Dequeue() : KeyCode.None;
            if (s_touches.Length > 0) s_mouse = s_touches[0].position;
        }

        internal static void Reset() { s_frames.Clear(); s_keys.Clear(); s_touches = new Touch[0]; s_keyDown = KeyCode.None; }
    }

    public class TouchScreenKeyboard
    {
        static TouchScreenKeyboard s_open;

        public string text;
        bool m_active = true;

        public bool active { get { return m_active; } set { m_active = value; if (!value && s_open == this) s_open = null; } }

        public static bool visible { get { return s_open != null; } }

        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType)
        {
            return Open(text, keyboardType, true, false, false);
        }

        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure)
        {
            if (s_open != null) s_open.m_active = false;
            return s_open = new TouchScreenKeyboard { text = text ?? "" };
        }

        internal static void Type(string typed)
        {
            if (s_open == null) { Debug.LogWarning("No keyboard is open to type into"); return; }
            s_open.text = typed;
        }
    }
}
