/*
 * Turns a callback-based GameSparks request into a UniRx observable. The request is sent once per
 * subscription. A successful response is emitted and then completes the stream. An errored
 * response logs the request JSON and fails the stream with the error JSON.
 */
using GameSparks.Core;
using System;
using UniRx;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

public static class GSTypedRequestExtensions
{
    public static IObservable<ResponseType> Observe<RequestType, ResponseType>(this GSTypedRequest<RequestType, ResponseType> @this)
        where RequestType : GSTypedRequest<RequestType, ResponseType>
        where ResponseType : GSTypedResponse
    {
        return Observable.Create<ResponseType>(observer =>
        {
            // Captured copy that disposal can null out without touching the observer argument.
            IObserver<ResponseType> localObserver = observer;

            @this.Send((ResponseType response) =>
            {
                // Set to null after unsubscribe, so a late response is dropped.
                if (localObserver == null)
                {
                    return;
                }

                if (response.HasErrors)
                {
                    UnityEngine.Debug.LogError(@this.JSONString);
                    localObserver.OnError(new System.Exception(response.Errors.JSON));
                    return;
                }

                localObserver.OnNext(response);
                localObserver.OnCompleted();
            });

            // we weren't taking any of their request ids, ergo, we no
            // longer care about the response, and should discard it
            return Disposable.Create(() => { localObserver = null; });
        });
    }
}
