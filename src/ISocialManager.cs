/*
 * Authenticates the player and manages connections for each service, keyed by SocialServiceType.
 * Callers can ask whether a service is used or connected, connect, disconnect and observe
 * connection changes, with results arriving as observables.
 */
using UniRx;

public interface ISocialManager
{
	IObservable<bool> Authenticate();
    
    bool UsingAnyService { get; }

	bool UsingService(SocialServiceType socialServiceType);

	bool ConnectedToService(SocialServiceType socialServiceType);

	IObservable<AuthenticationStatus> ConnectService(SocialServiceType socialServiceType);

	IObservable<bool> DisconnectService(SocialServiceType socialServiceType);

	IObservable<bool> ObserveConnectionChanged(SocialServiceType socialServiceType);
}
