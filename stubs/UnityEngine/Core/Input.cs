// Stand-in for Unity's UnityEngine.Input, KeyCode and Touch (Unity is not on these machines): the player has no keyboard,
// mouse or touch screen, so no key is down and there are no touches, except a key press or a left click that a test
// makes with StandIn.Player.Press or Click: down for one frame (the mouse then stays where it clicked).
namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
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
        public static bool GetKey(KeyCode key) { return false; }
        internal static KeyCode? _key;
        internal static bool _click;
        internal static int _downFrame;
        internal static Vector3 _mouse;

        public static bool GetKeyDown(KeyCode key) { return _key == key && Time.frameCount == _downFrame; }
        public static bool GetKeyDown(string name) { return false; }
        public static bool GetMouseButton(int button) { return false; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && _click && Time.frameCount == _downFrame; }
        public static bool GetMouseButtonUp(int button) { return false; }
        public static Vector3 mousePosition { get { return _mouse; } }
        public static bool mousePresent { get { return false; } }
        public static bool multiTouchEnabled { get; set; }
        public static int touchCount { get { return 0; } }
        public static Touch[] touches { get { return new Touch[0]; } }
        public static Touch GetTouch(int index) { return touches[index]; }
    }
}
