using System;
using UniRx;

namespace TransformMessaging
{
	/// <summary>
	/// The received messages as streams: all of them, or one id, or forwarded to the parent.
	/// </summary>
	public interface IObservableListener
	{
		IObservable<string> ObserveMessage ();

		IObservable<Unit> ObserveMessage (string messageId);

		IDisposable ForwardMessage (string messageId);
	}
}
