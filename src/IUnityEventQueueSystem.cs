using System;

/**
 * UnityEventQueueSystem API interface
 */
public interface IUnityEventQueueSystem
{
	/** 
	 * Generate A Unity Event Id for the type passed in.
	 * 
	 * The event must have been flagged as ‘persistent’, in the .bundle_events \ .ue_events meta file, 
	 * using `flags="persistent"`. See .ue_events for an example.
	 * 
	 * eventPayloadName: the name that the event payload is stored under in the UES schema
	 * returns: A valid numeric ID for use with the UnityEventQueueSystem persistent events
	 * 
	 */
	string GenerateEventIdForPayload(string eventPayloadName);

	/**
	 * Get a pointer to the global event queue object. This method is only provided to allow for low-level
	 * registration and deregistration of event callbacks (with either the native Unity Event API, or
	 * `UnityEventQueueSystem.RegisterEventCallback`.
	 * 
	 * Unless you know what you're doing, you should ignore this method.
	 * 
	 * Returns: A pointer to the global event queue object, to be used with the native Unity Event API
	 */
	IntPtr GetGlobalEventQueue();
}
