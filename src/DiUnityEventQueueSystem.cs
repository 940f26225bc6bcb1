/*
 * Implements IUnityEventQueueSystem by forwarding to UnityEventQueueSystem; the queue is returned
 * as a raw native pointer, not a managed object.
 */
using System;
using UnityEngine;

public class DiUnityEventQueueSystem : IUnityEventQueueSystem
{
	public string GenerateEventIdForPayload (string eventPayloadName)
	{
	return UnityEventQueueSystem.GenerateEventIdForPayload(eventPayloadName);
	}
	public IntPtr GetGlobalEventQueue ()
	{
	return UnityEventQueueSystem.GetGlobalEventQueue();
	}
}
