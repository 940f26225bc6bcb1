/*
 * Plays one sound effect per rent from a pool, after a configurable delay, and cancels it when the
 * object returns or is destroyed; BeforeRent, BeforeReturn and OnDestroy share one
 * CompositeDisposable holding the pending play and the cancel step.
 */
using UnityEngine;

using System;
using UniRx;
using Zenject;


public class OneShotAudio : MonoBehaviour, IPoolable {

	[Inject] IInstanceProvider InstanceProvider;
	[Inject] IAudioManager AudioManager;

	[SerializeField] ResourceLink _audioBlock;
	[SerializeField] float _volumeMultiplier = 1f;
	[SerializeField] float _delayInSeconds;

	bool _coreDestroyed;
	CompositeDisposable _disposables;
	Guid _audioGuid;

	public void BeforeRent() {
		if (_disposables != null) _disposables.Dispose();
		_coreDestroyed = false;
		IBattleState gameState = InstanceProvider.Get<IBattleState>();
		if (gameState != null) {
			if(!gameState.CoreForTeam(Team.TeamA).IsAlive() || gameState.CoreForTeam(Team.TeamA).IsDead ||
				!gameState.CoreForTeam(Team.TeamB).IsAlive() || gameState.CoreForTeam(Team.TeamB).IsDead) {
				//We don't want to play any audio effects related to the cores once they are destroyed.
				_coreDestroyed = true;
			}
		}

		_disposables = new CompositeDisposable ();

		// With _delayInSeconds at 0.5 the sound starts half a second after rent; disposing earlier
		// drops the pending play.
		Observable.Return (Unit.Default).Delay (TimeSpan.FromSeconds (_delayInSeconds)).Subscribe (_ => {
			_audioGuid = PlayAudio ();
		}).AddTo (_disposables);
		
		// Reads _audioGuid at dispose time, so it cancels the last sound played.
		Disposable.Create (() => {
			AudioManager.CancelSFX(_audioGuid);
		}).AddTo (_disposables);
	}

	public void BeforeReturn() {
		if(_disposables != null) 
			_disposables.Dispose ();
	}

	void OnDestroy() {
		if(_disposables != null) 
			_disposables.Dispose ();
	}


	Guid PlayAudio() {
		return AudioManager.PlaySFX(_audioBlock.Path, _coreDestroyed ? null : gameObject, _volumeMultiplier);
	}
}
