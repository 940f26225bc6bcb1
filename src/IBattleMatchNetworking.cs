/*
 * Declares match networking: peer ids, sending and receiving batches, match sync, and injecting
 * packets locally.
 */
using UniRx;

public interface IBattleMatchNetworking {
int? HostPeerId { get; }
int? PeerId { get; }
IObservable<byte[]> ObserveReceiveBatch();
IObservable<byte[]> ObserveReceiveBatchLocaly();
/// <summary>
/// Sends a batch as a base64 string, while received batches arrive as byte arrays.
/// </summary>
void SendBatch(string base64String);
IObservable<Unit> ObserveMatchSync(string syncParameter);
void MatchSync(string syncParameter);
IObservable<Unit> MatchFound(GameSparks.Api.Messages.MatchFoundMessage message);

void ReceivePacketLocaly(int opCode, int? code, string data);
IObservable<string> ObserveGettingDeltaTimeFromTimerToGettingLog();
void SkipMatchSync(string data);
}
