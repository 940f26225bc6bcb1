/*
 * Represents one social service: whether it is used and connected, plus observable connect,
 * disconnect and connection-change streams.
 */
using UniRx;

public interface ISocialService
{
	bool UsingService { get; }

	bool Connected { get; }

	IObservable<AuthenticationStatus> Connect();

	IObservable<bool> Disconnect();

	IObservable<bool> ObserveConnectionChanged();
}
