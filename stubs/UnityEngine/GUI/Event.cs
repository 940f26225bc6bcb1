// Stand-in for Unity's UnityEngine.Event (Unity is not on these machines): no input reaches the GUI, so the event queue
// is empty; the current event keeps what is set.
namespace UnityEngine
{
    public sealed class Event
    {
        public static Event current { get; set; }
        public char character { get; set; }
        public static Event KeyboardEvent(string key) { return new Event(); }
        public static bool PopEvent(Event outEvent) { return false; }
        public static int GetEventCount() { return 0; }
    }
}
