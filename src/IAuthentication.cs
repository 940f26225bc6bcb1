/*
 * Declares the user's ids, display name and country, a readiness signal, streams for display-name
 * changes, and a callback hook that runs on authentication.
 */
using UniRx;
using System;
using GameSparks.Api.Messages;

public interface IAuthentication {
string UserId { get; }
string ReadableUserId { get; }
IObservable<Unit> WhenReady ();
string DisplayName { get; }
bool IsValidDisplayName { get; }
string CountryCode { get; }
IObservable<SetDisplayNameResult> ObserveSetDisplayName(string displayName);
IObservable<string> ObserveDisplayNameChanged();
void WhenAuthenticated(Action action);
}
