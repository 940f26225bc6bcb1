using System;

/// <summary>
/// Battle messages over the network, by name with handler arguments or by op code with raw bytes.
/// </summary>
public interface INetworkMessageManager
{
	void Subscribe(string message, Delegate handler);
	void Subscribe(int opCode, Action<byte[]> handler);
	void Unsubscribe(string message, Delegate handler);
	void Unsubscribe(int opCode, Action<byte[]> handler);
	UniRx.IObservable<UniRx.Unit> Publish(string message, params object[] args);
	UniRx.IObservable<UniRx.Unit> Publish(int opCode, byte[] data);
}
