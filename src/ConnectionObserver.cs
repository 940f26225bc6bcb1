/*
 * Turns server script messages tagged PlayerDisconnectMessage into an observable stream of the
 * disconnected player's name, read from the message JSON. Other messages are ignored.
 */
using System;
using GameSparks.Api.Messages;
using GameSparks.Core;
using Newtonsoft.Json;
using UniRx;
using Zenject;


public class ConnectionObserver : IConnectionObserver
{
    public class MessageData
    {
        public string PlayerName;
    }

	event Action<string> _onPlayerDisconnected;

	public ConnectionObserver() { }

	public IObservable<string> ObserveOppenentDisconnected()
	{
		return Observable.FromEvent<string>(
			e => _onPlayerDisconnected += e,
			e => _onPlayerDisconnected -= e );
	}

	[Inject]
	private void OnInject()
	{
		// Registers on the static ScriptMessage listener as soon as injection completes.
		ScriptMessage.Listener += OnMessageReceived;
	}

	private void OnMessageReceived(ScriptMessage obj)
	{
		if (!obj.ExtCode.Equals("PlayerDisconnectMessage"))
        {
            return;
        }

        var messageData = JsonConvert.DeserializeObject<MessageData>(obj.Data.JSON);

        Functional.SafeEvaluate(_onPlayerDisconnected, messageData.PlayerName);
	}
}
