using System;
using GameSparks.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UniRx;
using Zenject;

/// <summary>
/// Loads the player's save data from the server once and hands each manager its JSON by key. The
/// reply of SaveData_GetSaveData is one object with a member per key.
/// </summary>
public class SaveDataManager : ISaveDataManager, IDisposable
{
	// Injected first: WhenReady needs only this, and it can be called while the other fields are
	// still being resolved (the startup graph is circular).
	[Inject]
	IUpdateManager UpdateManager;

	[Inject]
	IGameSparksManager GameSparksManager;

	JObject _saveData;

	readonly CompositeDisposable _disposables = new CompositeDisposable();

	public IObservable<Unit> WhenReady()
	{
		return UpdateManager.WhenAsObservable(() => _saveData != null);
	}

	public string GetJSON(string key)
	{
		var json = TryGetJSON(key);
		if (json != null)
		{
			return json;
		}

		// TutorialStepManager reads "{}" as a new account.
		return "{}";
	}

	public string TryGetJSON(string key)
	{
		JToken token;
		return _saveData.TryGetValue(key, out token) ? token.ToString(Formatting.None) : null;
	}

	public void Dispose()
	{
		_disposables.Dispose();
	}

	[Inject]
	void OnInject()
	{
		// Nothing else signs in at boot: SendRequest authenticates the device first when GS is not
		// authenticated, so this request is what starts the sign-in.
		UpdateManager.WhenAsObservable(() => GS.Available)
			.SelectMany(_ => GameSparksManager.SendRequest("SaveData", "GetSaveData"))
			.Subscribe(response => _saveData = JObject.Parse(response))
			.AddTo(_disposables);
	}
}
