/*
 * Handles sign-in and sign-out for one service, returning GameSparks authentication responses and
 * naming the PlayerPrefs key it uses.
 */
using GameSparks.Api.Responses;
using UniRx;

public interface ISocialServiceHandler
{
	string PlayerPrefsKey { get; }

	bool RequiresUnityAuthentication { get; }

	IObservable<AuthenticationResponse> Authenticate();

	IObservable<bool> LogOut();
}
