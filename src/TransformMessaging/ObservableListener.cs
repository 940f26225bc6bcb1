/*
 * Acts as an IListener that republishes received message ids through a private event. Callers can
 * observe every id, observe one id as a Unit stream, or forward one id to the parent transform.
 */
using System;
using UnityEngine;
using TransformMessaging;
using UniRx;
using System.Diagnostics;

namespace TransformMessaging
{
	public class ObservableListener : MonoBehaviour, IListener, IObservableListener
	{
		private event System.Action<string> _onReceive;

		public void Receive (string messageId)
		{
			_onReceive.SafeEvaluate (messageId);
		}

		public IObservable<string> ObserveMessage ()
		{
			return Observable.FromEvent<string> (
				e => _onReceive += e,
				e => _onReceive -= e);
		}

		public IObservable<Unit> ObserveMessage (string messageId)
		{
			return ObserveMessage ().Where (msg => msg == messageId).AsUnitObservable ();
		}

		public IDisposable ForwardMessage (string messageId)
		{
			// Sending from the parent rather than this transform keeps Send from finding this
			// listener again. Disposing the returned subscription stops the forwarding.
			return ObserveMessage (messageId).Subscribe (_ => this.transform.parent.Send (messageId));
		}

		[Conditional ("DEBUG_LOG")]
		void DebugLog (object msg)
		{
			DebugEx.Log (msg);
		}
	}
}
