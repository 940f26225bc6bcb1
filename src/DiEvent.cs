/*
 * Gives object access to Unity's IMGUI event queue. PopEvent copies the next queued event into the
 * caller's Event object and returns false once the queue is empty, so a loop can drain the queue
 * until it gets false. current is the event being processed.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Bindings;
using UnityEngine.Internal;
using UnityEngine.Scripting;
public class DiEvent : IEvent
{
    public DiEvent()
    {
    }
    public Event KeyboardEvent(string key)
    {
        return Event.KeyboardEvent(key);
    }
    public bool PopEvent(Event outEvent)
    {
        return Event.PopEvent(outEvent);
    }
    public int GetEventCount()
    {
        return Event.GetEventCount();
    }
    public Event current
    {
        get
        {
            return Event.current;
        }
        set
        {
            Event.current = value;
        }
    }
}
