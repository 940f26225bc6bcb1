// Stand-in for Unity's UnityEngine.Input, KeyCode and Touch (Unity is not on these machines): the player has no keyboard,
// mouse or touch screen, so no key is down and there are no touches, except a key press or a tap that a test makes with
// StandIn.Player.Press or Tap: down for one frame (a tap is one touch and a left click; the mouse then stays there).
// Taps on frames in a row are one finger held down (the button goes down on the first): each later frame's touch has
// moved from the last one.
namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Q = 113, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        internal static KeyCode? _key;
        internal static bool _tap;
        internal static int _downFrame;
        internal static Vector3 _mouse;
        internal static Vector2? _from;

        public static bool GetKey(KeyCode key) { return false; }
        public static bool GetKeyDown(KeyCode key) { return _key == key && Time.frameCount == _downFrame; }
        // A one-character key name ("1", "q") is the key whose code is that character, as Unity's KeyCode values are.
        public static bool GetKeyDown(string name) { return name.Length == 1 && GetKeyDown((KeyCode)name[0]); }
        public static bool GetMouseButton(int button) { return false; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && Tapped && _from == null; }
        public static bool GetMouseButtonUp(int button) { return false; }
        public static Vector3 mousePosition { get { return _mouse; } }
        public static bool mousePresent { get { return false; } }
        public static bool multiTouchEnabled { get; set; }
        public static int touchCount { get { return Tapped ? 1 : 0; } }
        public static Touch[] touches
        {
            get
            {
                if (!Tapped) return new Touch[0];
                if (_from == null) return new[] { new Touch { position = _mouse } };
                return new[] { new Touch { position = _mouse, deltaPosition = (Vector2)_mouse - _from.Value, deltaTime = Time.deltaTime, phase = TouchPhase.Moved } };
            }
        }
        static bool Tapped { get { return _tap && Time.frameCount == _downFrame; } }
        public static Touch GetTouch(int index) { return touches[index]; }
    }
}
