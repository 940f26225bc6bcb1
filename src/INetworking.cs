using System.Collections.Generic;
using UniRx;

/// <summary>
/// The battle's network session: whether this peer hosts, and data sent to and received from the
/// other peers.
/// </summary>
public interface INetworking
{
	bool IsHost { get; }
	IObservable<object> ObserveReceiveData();
	IObservable<Unit> SendData(object data);
	IObservable<KeyValuePair<int, byte[]>> ObserveReceiveBytes();
	IObservable<Unit> SendBytes(int opCode, byte[] data);
	void Leave();
	IObservable<Unit> ObserveMatchLeave();
}
