/// <summary>
/// Instance form of UnityEngine.Event's keyboard event creation, event queue popping and counting,
/// and the settable current event.
/// </summary>
public interface IEvent {
	UnityEngine.Event KeyboardEvent (string key);
	bool PopEvent(UnityEngine.Event outEvent);
	int GetEventCount();
	
	UnityEngine.Event current {get; set;}
}
