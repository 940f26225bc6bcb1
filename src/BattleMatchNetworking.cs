/*
 * Carries a battle match's traffic between game code and a real-time session, or loops it back
 * locally when the match is single-player. Outgoing calls put their payload into a pooled RTData
 * under an opcode and send it through RTSession_SendData, which holds _packetLock. Incoming
 * packets, whether from the session callback that MatchFound sets up or from local calls, go to
 * OnPacketReceived. It sorts them by opcode, decodes base64 or JSON on a background thread and
 * raises the matching private event on the foreground thread, where the Observe methods expose it.
 * MatchFound must run before live packets flow, Leave ends the match, and GetBattleRewards asks
 * the backend for the match's rewards.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using Zenject;

public class BattleMatchNetworking : INetworking, IBattleMatchRewards, IBattleMatchNetworking {
	/********************************************************************************************/
	static BattleMatchNetworking() {
		// Shared by ToJsonString and FromJsonString. TypeNameHandling.All writes type names into
		// the JSON, so FromJsonString can rebuild the concrete type of the object given to
		// SendData, and the binder decides how those names map to types. Reference loops are
		// skipped instead of throwing.
		kSerializerSettings = new JsonSerializerSettings();
		kSerializerSettings.TypeNameHandling = TypeNameHandling.All;
		kSerializerSettings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
		kSerializerSettings.ContractResolver = new UntypedToTypedValueContractResolver();
		kSerializerSettings.SerializationBinder = new NetworkMessageSerializationBinder();
	}
	/********************************************************************************************/
	private readonly object _packetLock = new object();

	/********************************************************************************************/
	public BattleMatchNetworking() {
	}

	/********************************************************************************************/
	public void SkipMatchSync(string data)
	{
		// Every sync value is raised locally first. Only "StartCountdown" is then sent to the
		// session as well, addressed to player id 0. Unlike MatchSync, this path does not check
		// spectator or single-player mode.
		OnPacketReceived(OpCode.MatchSync, null, data);

		if (data == "StartCountdown")
		{
			Action ONSendData = Functional.Lambda(() =>
			{
				using (var rtData = GameSparks.RT.RTData.Get())
				{
					rtData.SetString((uint)GameSparks.RT.RTData.Key.PayloadData, data);
					RTSession_SendData( (int)OpCode.MatchSync, GameSparks.RT.GameSparksRT.DeliveryIntent.RELIABLE, rtData, 0);
				}
			});

			ONSendData();
		}
	}

	/********************************************************************************************/
	public IObservable<BattleRewards> GetBattleRewards(int opponentDisconnected, int localDisconnected, int myCoresDestroyed, int myGatesDestroyed, int opponentCoresDestroyed, int opponentGatesDestroyed, BattleType battleType) {
		// A single-player tutorial makes no request. It returns zero rewards and no chest, and its
		// looping quest ids come from quest slots 0, 1 and 2.
		bool singlePlayer = CurrentMatchParameters.SinglePlayer;

		if ( singlePlayer && CurrentMatchParameters.IsTutorial)
		{
			var rewards = new BattleRewards()
			{
				heroXp = 0,
				medals = 0,
				chestTokens = 0,
				softCurrency = 0,
				hardCurrency = 0,
				lockedChest = null,
				questRewards = new QuestCompletionResults()
				{
					rewards = new Dictionary<string, QuestCompletionReward>(),
					loopingIds = new int[] {0, 1, 2 }.Select(idx => QuestManager.QuestInSlot(idx).Value).ToArray()
				}
			};

			return Observable.Return(rewards);
		}

		// The singlePlayer flag goes to the backend as the string "True" or "False". The reply
		// JSON is deserialized straight into BattleRewards.
		IConnectableObservable<BattleRewards> obsGetBattleRewards = Observable.Publish(Observable.Select(GameSparksManager.SendRequest("BattleMatchManager", "GetBattleRewards",
				"opponentDisconnected", opponentDisconnected,
				"myCoresDestroyed", myCoresDestroyed,
				"myGatesDestroyed", myGatesDestroyed,
				"opponentCoresDestroyed", opponentCoresDestroyed,
				"opponentGatesDestroyed", opponentGatesDestroyed,
				"battleType", (int)battleType,
				"localDisconnected", localDisconnected,
				"singlePlayer", singlePlayer.ToString()), JsonConvert.DeserializeObject<BattleRewards>));

		// Replay keeps the reply for subscribers that arrive late. The replay is connected before
		// the source, so it is already listening when the request starts. A reply that arrives at
		// once is therefore not lost.
		IConnectableObservable<BattleRewards> obsResult = obsGetBattleRewards.Replay();
		obsResult.Connect();
		// Connecting here starts the request immediately, whether or not anyone subscribes to the
		// result.
		obsGetBattleRewards.Connect();

		return obsResult;
	}
	/********************************************************************************************/
	public int? HostPeerId {
		// The host is the lowest active peer id; for active peers {3, 1, 2} it is 1. It is null
		// when there is no session or the session component is not active and enabled.
		get {
			if (CurrentMatchParameters.SinglePlayer) {
				return SinglePlayerManager.HostPeerId;
			}
			if (RTSession == null) {
				return null;
			}
			if (!RTSession.isActiveAndEnabled) {
				return null;
			}
			return RTSession.ActivePeers.Min();
		}
	}
	/********************************************************************************************/
	public int? PeerId {
		get {
			// In single-player, the local peer id is the same as the host id, so the local player
			// counts as host.
			if (CurrentMatchParameters.SinglePlayer) {
				return SinglePlayerManager.HostPeerId;
			}
			if (RTSession == null) {
				return null;
			}
			if (!RTSession.isActiveAndEnabled) {
				return null;
			}
			return RTSession.PeerId;
		}
	}
	/********************************************************************************************/
	public IObservable<byte[]> ObserveReceiveBatch() {
		// Each subscription adds its own handler to the event, and disposing the subscription
		// removes it.
		return Observable.FromEvent<byte[]>(e => { OnReceiveBatch += e; }, e => { OnReceiveBatch -= e; });
	}
	/********************************************************************************************/
	public IObservable<byte[]> ObserveReceiveBatchLocaly() {
		// This event is fed only by ReceivePacketLocaly with opcode 6.
		return Observable.FromEvent<byte[]>(e => { OnReceiveBatchLocaly += e; }, e => { OnReceiveBatchLocaly -= e; });
	}
	/********************************************************************************************/
	public void SendBatch(string base64String) {
		// Spectators never send batches.
		if (CurrentMatchParameters.SpectatorMode) {
			return;
		}

		if (CurrentMatchParameters.SinglePlayer) {
			// In single-player, a copy goes to the session and the batch is then dispatched as if
			// it had been received. The extra code it carries is ignored by the Batch branch.
			SendLoopbackCopy(OpCode.Batch, null, base64String);
			OnPacketReceived(OpCode.Batch, (int)OpCode.Batch, base64String);
			return;
		}

		using (GameSparks.RT.RTData rtData = GameSparks.RT.RTData.Get()) {
			rtData.SetString((uint)GameSparks.RT.RTData.Key.PayloadData, base64String);
			RTSession_SendData((int)OpCode.Batch, GameSparks.RT.GameSparksRT.DeliveryIntent.RELIABLE, rtData);
		}
	}
	/********************************************************************************************/
	void RTSession_SendData(int opCode, GameSparks.RT.GameSparksRT.DeliveryIntent deliveryIntent, GameSparks.RT.RTData rtData, params int[] players) {
		// The same lock guards OnPacketReceived, so a send and a dispatch never interleave. A C#
		// lock can be re-entered on the same thread, so a handler that sends from inside a
		// dispatch does not deadlock.
		lock (_packetLock) {
			if (opCode == 0)
			{
				// An opcode of 0 is logged but still sent.
				Debug.LogError("<color='cyan'>opCode == 0</color>: " + rtData);
			}
			RTSession.SendData(opCode, deliveryIntent, rtData, players);
		}
	}
	/********************************************************************************************/
	// The single-player loopback also hands each packet to the real-time session, as a live match's
	// packets reach its server, which keeps the match's log; with no session it goes nowhere.
	void SendLoopbackCopy(OpCode opCode, int? code, string data) {
		using (GameSparks.RT.RTData rtData = GameSparks.RT.RTData.Get()) {
			if (code != null) {
				// The extra-data key is written only when a code is given. The receiving side
				// reads it back as the packet's code.
				rtData.SetInt((uint)GameSparks.RT.RTData.Key.PayloadExtraData, code.Value);
			}
			rtData.SetString((uint)GameSparks.RT.RTData.Key.PayloadData, data);
			RTSession_SendData((int)opCode, GameSparks.RT.GameSparksRT.DeliveryIntent.RELIABLE, rtData);
		}
	}
	/********************************************************************************************/
	public IObservable<string> ObserveGettingDeltaTimeFromTimerToGettingLog()
	{
		return Observable.FromEvent<string>(e => { _onGetDeltaTimeFromTimerToGettingLog += e; },
			e => { _onGetDeltaTimeFromTimerToGettingLog -= e; });
	}
	/********************************************************************************************/
	public IObservable<UniRx.Unit> ObserveMatchSync(string syncParameter) {
		// Each subscriber sees only values that exactly equal syncParameter, and gets one Unit for
		// each match.
		return Observable.FromEvent<string>(e => { OnMatchSync += e; }, e => { OnMatchSync -= e; }).Where(s => s == syncParameter).AsUnitObservable();
	}
	/********************************************************************************************/
	public void MatchSync(string syncParameter) {
		// Spectators do not send; the sync goes to the battle log manager instead.
		if ( CurrentMatchParameters.SpectatorMode )
		{
			BattleLogManager.MatchSync(syncParameter);
			return;
		}

		if (CurrentMatchParameters.SinglePlayer) {
			SendLoopbackCopy(OpCode.MatchSync, null, syncParameter);
			OnPacketReceived(OpCode.MatchSync, null, syncParameter);
			return;
		}

		// In a live match the sync is sent to player id 0 and is not raised locally here. The
		// local OnMatchSync fires only when a MatchSync packet arrives from the session.
		Action ONSendData = Functional.Lambda(() => {
			using (var rtData = GameSparks.RT.RTData.Get()) {
				rtData.SetString((uint)GameSparks.RT.RTData.Key.PayloadData, syncParameter);
				RTSession_SendData( (int)OpCode.MatchSync, GameSparks.RT.GameSparksRT.DeliveryIntent.RELIABLE, rtData, 0);
			}
		});

		ONSendData();
	}
	/********************************************************************************************/
	public IObservable<UniRx.Unit> MatchFound(GameSparks.Api.Messages.MatchFoundMessage msg) {
		// The work runs once for each subscription. The returned disposable stops the timeout
		// timer and ends the observer.
		return Observable.Create<UniRx.Unit>(observer => {
			SafeObserver safeObserver = new SafeObserver(observer);

			CompositeDisposable compositeDisposable = new CompositeDisposable(safeObserver.Disposable);

			if ( CurrentMatchParameters.SinglePlayer )
			{
				// Single-player needs no session, so ids are put straight into host mode and the
				// observable completes at once.
				UniqueIdentifier.Mode = IdStorageMode.BattleHost;
				safeObserver.OnNextAndCompleted();
				return compositeDisposable;
			}

			// If the session has not reported ready within 15 seconds, the match is left and the
			// observable fails. Leave runs before OnError, so subscribers see the match already
			// cleared.
			IDisposable retryConnectDisposable = Observable.Timer(TimeSpan.FromSeconds(15d)).Subscribe(_ => {
				Debug.LogError("Failed to receive 'OnReady' from the RTSession!");
				Leave();
				safeObserver.OnError(new Exception("Failed to receive 'OnReady' from the RTSession!"));
			});
			compositeDisposable.Add(retryConnectDisposable);

			// Battle ids from an earlier match are dropped before the new session connects.
			UniqueIdentifier.ClearBattleIds();
			UniqueIdentifier.Mode = IdStorageMode.BeforeBattle;

			Action<int> onUserJoin = Functional.Lambda((int peerId) => {
				Functional.SafeEvaluate(_onUserJoin, peerId.ToString());
			});

			Action<int> onUserLeft = Functional.Lambda((int peerId) => {
				Functional.SafeEvaluate(_onUserLeft, peerId.ToString());
			});

			Action<bool> onReady = Functional.Lambda((bool isReady) => {
				// A ready callback with false does nothing; the timeout still runs.
				if (isReady) {
					// The timeout is disposed so it cannot fire after a successful connect.
					if (retryConnectDisposable != null) {
						retryConnectDisposable.Dispose();
					}

					if ( !CurrentMatchParameters.SpectatorMode )
					{
						string opponentId = string.Empty;

						// The opponent is the first participant whose id differs from the local
						// user's. If there is none, opponentId stays empty.
						foreach( GameSparks.Api.Messages.MatchFoundMessage._Participant _participant in msg.Participants) 
						{
							if ( !Authentication.UserId.Equals( _participant.Id ) ) 
							{
								opponentId = _participant.Id;
								break;
							}
						}

						BattleType battleType = BattleType.Normal;
						if ( CurrentMatchParameters.IsPlayerInLeague )
						{
							battleType = BattleType.League;
						}

						// The pending match is recorded before completion. It is subscribed only
						// to start it, and its result is not used.
						PendingMatchManager.SavePendingMatch(opponentId, battleType).Subscribe();

					}

					safeObserver.OnNextAndCompleted();
				}
			});

			Action<GameSparks.RT.RTPacket> onPacketReceived = Functional.Lambda((GameSparks.RT.RTPacket packet) => {
				// The packet's extra-data int becomes the code. That code is what separates byte
				// messages from JSON messages in OnPacketReceived.
				OnPacketReceived((OpCode)packet.OpCode, packet.Data.GetInt(GameSparks.RT.RTData.Key.PayloadExtraData), packet.Data.GetString(GameSparks.RT.RTData.Key.PayloadData));
			});

			// The callbacks must be configured before Connect, so that no early event arrives
			// without a handler.
			RTSession.Configure(msg, onUserJoin, onUserLeft, onReady, onPacketReceived);

			RTSession.Connect();

			return compositeDisposable;
		});
	}
	/********************************************************************************************/
	public void ReceivePacketLocaly(int opCode, int? code, string data) {
		// Opcode 6 equals OpCode.Batch. A local batch therefore fires OnReceiveBatch through
		// OnPacketReceived and also OnReceiveBatchLocaly here, each from its own base64 decode.
		OnPacketReceived((OpCode)opCode, code, data);

		if ( opCode == 6 )
		{
			ThreadManager.ExecuteInBackground( () => {
				byte[] bytes = System.Convert.FromBase64String( data );

				ThreadManager.ExecuteInForeground( () => {
					Functional.SafeEvaluate(OnReceiveBatchLocaly, bytes);
				});
			} );
		}
	}
	/********************************************************************************************/
	public bool IsHost {
		get {
			// The session check comes first, so even a single-player match reports false when
			// there is no session.
			if (ObjectExtension.IsNull(RTSession)) {
				return false;
			}
			if (CurrentMatchParameters != null && CurrentMatchParameters.SinglePlayer) {
				return true;
			}
			// The console variable forcing host is checked before the one forcing client, so when
			// both are set the result is host.
			if (_forceHost) {
				return true;
			}
			if (_forceClient) {
				return false;
			}
			if (RTSession.PeerId == null || HostPeerId == null) {
				return false;
			}
			return RTSession.PeerId.Value == HostPeerId.Value;
		}
	}
	/********************************************************************************************/
	public IObservable<object> ObserveReceiveData() {
		return Observable.FromEvent<object>(e => { OnReceiveData += e; }, e => { OnReceiveData -= e; });
	}
	/********************************************************************************************/
	public IObservable<Unit> SendData(object data) {
		if (CurrentMatchParameters.SpectatorMode) {
			// Spectator sends complete at once without sending or raising anything.
			return Observable.ReturnUnit();
		}
		if (CurrentMatchParameters.SinglePlayer) {
			// Single-player hands the original object to OnReceiveData without any JSON round
			// trip.
			return Observable.Just(() => { Functional.SafeEvaluate(OnReceiveData, data); });
		}
		return Observable.Create<Unit>(observer => {
			IObserver<Unit> localObserver = observer;
			// The host check happens once, at subscribe time. Without a host, nothing is sent, but
			// the local event still fires and the observable still completes.
			bool hasHost = HostPeerId != null;
			if (!hasHost) {
				Debug.LogWarning("Cannot send data without a host.");
			}
			// Serializing and sending run on a background thread. The local event and completion
			// then hop to the foreground thread. The sender sees its own original object, while
			// peers get a copy deserialized from JSON.
			ThreadManager.ExecuteInBackground(() => {
				if (hasHost) {
					SendData_Internal(ToJsonString(data));
				}

				ThreadManager.ExecuteInForeground(() => {
					Functional.SafeEvaluate(OnReceiveData, data);

					if (localObserver != null) {
						localObserver.OnNext(Unit.Default);
						localObserver.OnCompleted();
					}
				});
			});

			// Disposing only stops notifications; a send that is already queued still happens.
			return Disposable.Create(() => {
				localObserver = null;
			});
		});
	}
	/********************************************************************************************/
	public IObservable<KeyValuePair<int, byte[]>> ObserveReceiveBytes() {
		return Observable.FromEvent<KeyValuePair<int, byte[]>>(e => { OnReceiveBytes += e; }, e => { OnReceiveBytes -= e; });
	}
	/********************************************************************************************/
	public IObservable<Unit> SendBytes(int opCode, byte[] data) {
		if (CurrentMatchParameters.SpectatorMode) {
			return Observable.ReturnUnit();
		}

		if (CurrentMatchParameters.SinglePlayer) {
			// In single-player, opcode -1 is dropped completely: nothing is sent and no local
			// event fires.
			if (opCode == -1) {
				return Observable.ReturnUnit();
			}
			return Observable.Create<Unit>(observer => {
				IObserver<Unit> localObserver = observer;
				// The loopback copy is sent synchronously at subscribe time. The local
				// OnReceiveBytes waits for the background-to-foreground hop.
				SendLoopbackCopy(OpCode.Message, opCode, Convert.ToBase64String(data));
				ThreadManager.ExecuteInBackground(() => {
					ThreadManager.ExecuteInForeground(() => {
						Functional.SafeEvaluate(OnReceiveBytes, MakeBytes(opCode, data));

						if (localObserver != null) {
							localObserver.OnNext(Unit.Default);
						}
						if (localObserver != null) {
							localObserver.OnCompleted();
						}
					});
				});

				return Disposable.Create(() => {
					localObserver = null;
				});
			});
		}
		// The live path mirrors SendData, but sends raw bytes with the caller's opcode in the
		// extra-data key.
		return Observable.Create<Unit>(observer => {
			IObserver<Unit> localObserver = observer;
			bool hasHost = HostPeerId != null;
			if (!hasHost) {
				Debug.LogWarning("Cannot send data without a host.");
			}
			ThreadManager.ExecuteInBackground(() => {
				if (hasHost) {
					SendData_Internal(opCode, data);
				}

				ThreadManager.ExecuteInForeground(() => {
					Functional.SafeEvaluate(OnReceiveBytes, MakeBytes(opCode, data));

					if (localObserver != null) {
						localObserver.OnNext(Unit.Default);
						localObserver.OnCompleted();
					}
				});
			});

			return Disposable.Create(() => {
				localObserver = null;
			});
		});
	}
	/********************************************************************************************/
	public void RequestLobbyList(Action<IEnumerable<INetworkingLobbyId>> onListReceived) {
		// Lobbies are not used by battle matches, so this always throws.
		throw new NotSupportedException();
	}
	/********************************************************************************************/
	public void Join(INetworkingLobbyId lobbyId, Action<bool> callback) {
		// Always throws, like RequestLobbyList.
		throw new NotSupportedException();
	}
	/********************************************************************************************/
	public void Leave() {
		// The session is disconnected unless the match is single-player and its parameters are not
		// valid.
		if ( CurrentMatchParameters.IsValid || !CurrentMatchParameters.SinglePlayer)
		{
			RTSession.Disconnect();
		}

		// The leave event fires before the parameters are cleared, so handlers can still read
		// them.
		Functional.SafeEvaluate(_onMatchLeave);
		CurrentMatchParameters.Clear();
	}
	/********************************************************************************************/
	public IObservable<string> ObserveUserLeft() {
		return Observable.FromEvent<string>(e => { _onUserLeft += e; }, e => { _onUserLeft -= e; });
	}
	/********************************************************************************************/
	public IObservable<Unit> ObserveMatchLeave() {
		return Observable.FromEvent(e => { _onMatchLeave += e; }, e => { _onMatchLeave -= e; });
	}
	/********************************************************************************************/
	public IObservable<string> ObserveUserJoin() {
		return Observable.FromEvent<string>(e => { _onUserJoin += e; }, e => { _onUserJoin -= e; });
	}
	/********************************************************************************************/
	void SendData_Internal(string jsonString) {
		// Single-player JSON is never sent through here; SendData loops it back itself.
		if (CurrentMatchParameters.SinglePlayer) {
			return;
		}

		using (var rtData = GameSparks.RT.RTData.Get()) {

			// No extra-data key is written. The receiver therefore handles this message as JSON
			// and not as bytes.
			rtData.SetString((uint)GameSparks.RT.RTData.Key.PayloadData, jsonString);
			RTSession_SendData((int)OpCode.Message, GameSparks.RT.GameSparksRT.DeliveryIntent.RELIABLE, rtData);
		}
	}
	/********************************************************************************************/
	void SendData_Internal(int opCode, byte[] data) {
		if (CurrentMatchParameters.SinglePlayer) {
			// In single-player, the bytes are dispatched locally as a Message with the opcode as
			// its code, just as a received packet would be.
			OnPacketReceived(OpCode.Message, opCode, Convert.ToBase64String(data.ToArray()));
			return;
		}

		using (GameSparks.RT.RTData rtData = GameSparks.RT.RTData.Get()) {
			rtData.SetInt((uint)GameSparks.RT.RTData.Key.PayloadExtraData, opCode);
			// The bytes travel as base64 text under the shared Message opcode. The caller's opcode
			// rides in the extra-data key.
			rtData.SetString((uint)GameSparks.RT.RTData.Key.PayloadData, Convert.ToBase64String(data.ToArray()));
			RTSession_SendData((int)OpCode.Message, GameSparks.RT.GameSparksRT.DeliveryIntent.RELIABLE, rtData);
		}
	}
	/********************************************************************************************/
	// Called from both locally and externally.  Also sent locally in SinglePlayer mode.
	void OnPacketReceived(OpCode opCode, int? code, string data) {
		lock (_packetLock) {
			// For Batch and Message, the lock is held only while work is queued. Decoding and
			// raising the event happen later, outside it.
			if (opCode == OpCode.Batch) {
				ThreadManager.ExecuteInBackground(() => {
					byte[] bytes = Convert.FromBase64String(data);

					ThreadManager.ExecuteInForeground(() => {
						Functional.SafeEvaluate(OnReceiveBatch, bytes);
					});
				});
			}
			else if (opCode == OpCode.Message) {
				if (code != null) {
					ThreadManager.ExecuteInBackground(() => {
						// For example, code 7 with data "AQI=" gives the pair (7, [1, 2]) on
						// OnReceiveBytes.
						byte[] data_bytes = Convert.FromBase64String(data);
						var pairs = MakeBytes(code.Value, data_bytes);

						ThreadManager.ExecuteInForeground(() => {
							Functional.SafeEvaluate(OnReceiveBytes, pairs);
						});
					});
				}
				else {
					ThreadManager.ExecuteInBackground(() => {
						var d = FromJsonString(data);

						ThreadManager.ExecuteInForeground(() => {
							Functional.SafeEvaluate(OnReceiveData, d);
						});
					});
				}
			}
			else if (opCode == OpCode.MatchSync) {
				// MatchSync, BattleResults and DeltaTimeFromServer throw on null data. They raise
				// their event synchronously, on the caller's thread and inside the lock. Any other
				// opcode, such as NotifyRealtime, is ignored.
				if (data == null) {
					throw new ArgumentNullException("data");
				}
				Functional.SafeEvaluate(OnMatchSync, data);
			}
			else if (opCode == OpCode.BattleResults) {
				if (data == null) {
					throw new ArgumentNullException("data");
				}
				Debug.LogWarning("Not Implemented");
			}
			else if (opCode == OpCode.DeltaTimeFromServer) {
				if (data == null) {
					throw new ArgumentNullException("data");
				}
				Functional.SafeEvaluate(_onGetDeltaTimeFromTimerToGettingLog, data);
			}
		}
	}

	/********************************************************************************************/
	[Inject]
	void OnInject(INetworkSerializer ns, IFortressDataCache cache) {
		// These console variables are read by IsHost. The "send" command sends the fixed packet
		// built in CheatSendData.
		_forceHost = SmartConsole.CreateVariable("cheat.host", "force host to true", false);
		_forceClient = SmartConsole.CreateVariable("cheat.client", "force host to false", false);
		SmartConsole.ObserveCommand("send").Subscribe(_ => CheatSendData());
	}
	/********************************************************************************************/
	void CheatSendData() {
		// The value held in deliveryIntent is passed as the packet's opcode. The value held in
		// opCode goes into the extra-data key.
		string data = "Test Data";
		int opCode = 122;
		int deliveryIntent = 146;
		using (var rtData = GameSparks.RT.RTData.Get()) {
			rtData.SetInt((uint)GameSparks.RT.RTData.Key.PayloadExtraData, opCode);
			rtData.SetString((uint)GameSparks.RT.RTData.Key.PayloadData, data);
			RTSession_SendData(deliveryIntent, GameSparks.RT.GameSparksRT.DeliveryIntent.RELIABLE, rtData);
		}
	}
	/********************************************************************************************/
	[System.Diagnostics.Conditional("DEBUG_LOG")]
	void DebugLog(object msg) {
		// Calls to this method are removed at compile time unless DEBUG_LOG is defined.
		DebugEx.Log(msg);
	}
	/********************************************************************************************/
	static KeyValuePair<int, byte[]> MakeBytes(int opCode, byte[] data) {
		// Pairs the opcode with the same byte array, which is passed on as it is.
		return new KeyValuePair<int, byte[]>(opCode, data);
	}
	/********************************************************************************************/
	static string ToJsonString(object obj) {
		// The type names written here are what let FromJsonString rebuild the concrete type.
		return JsonConvert.SerializeObject(obj, kSerializerSettings);
	}
	/********************************************************************************************/
	static object FromJsonString(string value) {
		// Returns an object whose runtime type comes from the type name embedded in the JSON.
		return JsonConvert.DeserializeObject(value, kSerializerSettings);
	}

	/// <summary>
	/// These are raised only through Functional.SafeEvaluate. Subscribers reach them through the
	/// Observe methods.
	/// </summary>
	event Action<byte[]> OnReceiveBatch;
	event Action<object> OnReceiveData;
	event Action<byte[]> OnReceiveBatchLocaly;
	event Action<KeyValuePair<int, byte[]>> OnReceiveBytes;
	event Action<string> OnMatchSync;
	event Action<string> _onGetDeltaTimeFromTimerToGettingLog;
	event Action<string> _onUserLeft;
	event Action _onMatchLeave;
	event Action<string> _onUserJoin;

	/********************************************************************************************/

	private static JsonSerializerSettings kSerializerSettings;

	/// <summary>
	/// Zenject fills these after construction, so neither constructor can use them.
	/// </summary>
	[Inject] CurrentMatchParameters CurrentMatchParameters;
	[Inject] GameSparksRTUnity RTSession;
	[Inject] SmartConsole SmartConsole;
	[Inject] IAuthentication Authentication;
	[Inject] ICardUtility CardUtility;
	[Inject] IGameSparksManager GameSparksManager;
	[Inject] ILocalizationManager LocalizationManager;
	[Inject] INetworkTrafficLogger NetworkTrafficLogger;
	[Inject] IQuestManager QuestManager;
	[Inject] ISinglePlayerManager SinglePlayerManager;
	[Inject] IThreadManager ThreadManager;
	[Inject] ITimerManager TimerManager;
	[Inject] IStringLookup StringLookup;
	[Inject] IPendingMatchManager PendingMatchManager;
	[Inject] IBattleLogManager BattleLogManager;
	private SmartConsole.Variable<bool> _forceHost;
	private SmartConsole.Variable<bool> _forceClient;
	/********************************************************************************************/
	public enum OpCode : int {
		/// <summary>
		/// These values travel as plain ints in packets, so both ends must agree on them.
		/// ReceivePacketLocaly compares against the literal 6, which must stay equal to Batch.
		/// </summary>
		Message = 2,
		MatchSync = 3,
		NotifyRealtime = 4,
		BattleResults = 5,
		Batch = 6,
		DeltaTimeFromServer = 32
	}
	/********************************************************************************************/
	const int kOpCodeBatch = (int)OpCode.Batch;
	const int kOpCodeMessage = (int)OpCode.Message;
	const int kOpCodeMatchSync = (int)OpCode.MatchSync;
	const int kOpCodeBattleResults = (int)OpCode.BattleResults;
	const int kOpCodeDeltaTimeFromServer = (int)OpCode.DeltaTimeFromServer;
	/********************************************************************************************/
	private static System.Func<string, BattleRewards> brw;
}
