// Stand-in for the Kochava attribution SDK (the global Kochava class with Tracker, Event and their enums): it accepts
// the calls and sends nothing. The tracker counts as initialized once Tracker.Initialize() has been called.
using System.Collections.Generic;

public static class Kochava
{
    static bool _initialized;

    public static bool IsInitialized()
    {
        return _initialized;
    }

    public enum DebugLogLevel
    {
        Basic,
        All
    }

    public enum EventType
    {
        Purchase
    }

    public static class Tracker
    {
        public static class Config
        {
            public static void SetAppGuid(string appGuid)
            {
            }

            public static void SetLogLevel(DebugLogLevel logLevel)
            {
            }
        }

        public static void Initialize()
        {
            _initialized = true;
        }

        public static void SendEvent(Event kochavaEvent)
        {
        }
    }

    public class Event
    {
        readonly Dictionary<string, object> _dictionary = new Dictionary<string, object>();

        public string level;
        public string userId;
        public float price;
        public string currency;
        public string name;

        public Event(string eventName)
        {
        }

        public Event(EventType eventType)
        {
        }

        public Dictionary<string, object> getDictionary()
        {
            return _dictionary;
        }

        public void setReceiptFromGooglePlayStore(string receipt, string signature)
        {
        }
    }
}
