/*
 * Delivers a message to the nearest transform, this one or an ancestor, that has exactly one
 * IListener; transforms with zero or several listeners are passed over.
 */
using UnityEngine;

namespace TransformMessaging
{
	public static class TransformExtensionMethods
	{
		public static void Send (this Transform @this, string messageId)
		{
			var listeners = @this.GetComponents<IListener> ();
			if (listeners.Length == 1) {
				listeners [0].Receive (messageId);
				return;
			}
			Transform parent = @this.parent;
			if (parent != null)
				Send (parent, messageId);
		}
	}
}
