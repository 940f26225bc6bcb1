/*
 * Plays pooled sound effects and one music track, and tracks each effect by a Guid handle so it
 * can be cancelled. On injection it builds a persistent root object with a music source and
 * preloads a pool of audio sources; play requests made before that preload finishes are deferred.
 * Each effect loads an AudioBlock, rents a source, and picks a clip and pitch. The source goes
 * back to the pool after the clip length, or, for looping blocks, when the effect is cancelled.
 * Effects with an origin object get their volume recomputed every second from the distance to the
 * local hero, and music changes fade out and back in.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UniRx;
using UniRx.Toolkit;
using UnityEngine;
using Zenject;

public class AudioManager : IAudioManager, IDisposable
{
	/// <summary>
	/// Creates sources under the manager's root object, and activates or deactivates them as they
	/// are rented or returned.
	/// </summary>
	private class AudioSourcePool : ObjectPool<AudioSource>
	{
		[Inject]
		private IInstantiator Instantiator;

		[Inject]
		private IAudioManager AudioManager;

		protected override AudioSource CreateInstance()
		{
			AudioSource audioSource = Instantiator.InstantiateComponentOnNewGameObject<AudioSource>("AudioSource");
			audioSource.loop = false;
			// The cast reaches the private root transform and needs the injected IAudioManager to
			// be this AudioManager type.
			audioSource.transform.parent = ((AudioManager)AudioManager).AudioManagerObject;
			return audioSource;
		}

		protected override void OnBeforeRent(AudioSource instance)
		{
			instance.gameObject.SetActive(true);
		}

		protected override void OnBeforeReturn(AudioSource instance)
		{
			instance.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Pairs a rented source with the disposable that ends it: a delayed stop for one-shot clips,
	/// or a stop-on-dispose action for loops.
	/// </summary>
	private class RentedAudio
	{
		public AudioSource audioSource;

		public IDisposable disposable;
	}

	private class AudioManager_PlayerPrefsData
	{
		public bool MusicMute;

		public bool SfxMute;
	}

	/// <summary>
	/// Created lazily by the PlayerPrefsData property under the "AudioManager" key; it holds the
	/// two mute flags.
	/// </summary>
	private PlayerPrefsData<AudioManager_PlayerPrefsData> _playerPrefsData_internal;

	private const int kPreloadAudioSourceCount = 50;

	/// <summary>
	/// Base volume scale for effects; PlayAudioBlock uses the same 0.3 as a literal.
	/// </summary>
	private const float kVolumeSfx = 0.3f;

	/// <summary>
	/// Base music volume; the fades and mute handling use the same 0.1 as a literal.
	/// </summary>
	private const float kVolumeMusic = 0.1f;

	/// <summary>
	/// Set only when the pool preload completes; WhenReady observes it.
	/// </summary>
	private bool _isReady;

	private Transform _audioManagerObject;

	private AudioSourcePool _audioSourcePool;

	private AudioSource _musicAudioSource;

	/// <summary>
	/// Set once a music fade-in finishes; disposing it fades the track out over 5 seconds and stops
	/// it.
	/// </summary>
	private IDisposable _musicDisposable;

	[Inject]
	private IInstanceProvider InstanceProvider;

	[Inject]
	private IResourceManager ResourceManager;

	[Inject]
	private IInstantiator Instantiator;

	private SmartConsole.Variable<bool> _muteHost;

	private SmartConsole.Variable<bool> _muteClient;

	[Inject]
	private SmartConsole SmartConsole;

	[Inject]
	private INetworking Networking;

	[Inject]
	private IUpdateManager UpdateManager;

	private CompositeDisposable _disposables = new CompositeDisposable();

	/// <summary>
	/// An entry exists from the moment a source is rented until StopPlaying returns it, so an entry
	/// means the handle is still live.
	/// </summary>
	private Dictionary<Guid, RentedAudio> _rentedAudioSources = new Dictionary<Guid, RentedAudio>();

	/// <summary>
	/// Mute setters only mark the store dirty, so changes are written only when this is called.
	/// </summary>
	public void SaveSettings()
	{
		PlayerPrefsData.SaveIfDirty();
	}

	public bool SoundEffectMute
	{
		get
		{
			return PlayerPrefsData.Value.SfxMute;
		}
		set
		{
			if (PlayerPrefsData.Value.SfxMute != value)
			{
				PlayerPrefsData.Value.SfxMute = value;
				PlayerPrefsData.MarkDirty();
			}
		}
	}

	public bool MusicMute
	{
		get
		{
			return PlayerPrefsData.Value.MusicMute;
		}
		set
		{
			if (PlayerPrefsData.Value.MusicMute != value)
			{
				PlayerPrefsData.Value.MusicMute = value;
				PlayerPrefsData.MarkDirty();
				// Unmuting restores the 0.1 music level at once, and muting sets it to 0;
				// RequestMusicVolume would force 0 anyway while muted.
				RequestMusicVolume((!value) ? 0.1f : 0f);
			}
		}
	}

	public IObservable<Unit> WhenReady()
	{
		return UpdateManager.WhenAsObservable(() => _isReady);
	}

	/// <summary>
	/// A muted-SFX setting returns Guid.Empty without renting anything; otherwise the effect is
	/// played with no parent override.
	/// </summary>
	public Guid PlaySFX(string audioBlockPath, GameObject soundOrigin = null, float volumeMultiplier = 1f)
	{
		if (PlayerPrefsData.Value.SfxMute)
		{
			return Guid.Empty;
		}
		return PlayAudioBlock(audioBlockPath, true, null, soundOrigin, volumeMultiplier);
	}

	public void CancelSFX(Guid audioSourceGuid)
	{
		if (!(audioSourceGuid == Guid.Empty))
		{
			RentedAudio value = _rentedAudioSources.TryGetValue(audioSourceGuid);
			if (!value.IsNull())
			{
				// For loops this disposable itself calls StopPlaying, so the next call finds the
				// entry already removed and does nothing; that guard prevents a double return to
				// the pool.
				value.disposable.Dispose();
				StopPlaying(value.audioSource, audioSourceGuid);
			}
		}
	}

	/// <summary>
	/// Only starts the 5-second fade-out set up by the last PlayMusic; it does not clear the stored
	/// disposable.
	/// </summary>
	public void CancelMusic()
	{
		if (_musicDisposable.IsAlive())
		{
			_musicDisposable.Dispose();
		}
	}

	public void PlayMusic(string audioClipPath)
	{
		PlayMusic(audioClipPath, true);
	}

	public void PlayMusicOnce(string audioClipPath)
	{
		PlayMusic(audioClipPath, false);
	}

	/// <summary>
	/// The steps run in sequence: fade the current level from 0.1 to 0 over 0.5 s, load and start
	/// the new clip, fade back up to 0.1 over 0.5 s, then store the slow fade-out used by
	/// CancelMusic.
	/// </summary>
	private void PlayMusic(string audioClipPath, bool loop)
	{
		Observable.Concat(Easing.ObservableEase(Easing.Function.SineEaseIn, 0.5f, 0.1f, 0f).Do(delegate(float v)
		{
			RequestMusicVolume(v);
		}).AsUnitObservable(), Observable.Just(delegate
		{
			AudioClip clip = ResourceManager.LoadAsset<AudioClip>(audioClipPath);
			_musicAudioSource.clip = clip;
			_musicAudioSource.loop = loop;
			_musicAudioSource.Play();
		}), Easing.ObservableEase(Easing.Function.SineEaseOut, 0.5f, 0f, 0.1f).Do(delegate(float v)
		{
			RequestMusicVolume(v);
		}).AsUnitObservable(), Observable.Just(delegate
		{
			_musicDisposable = Disposable.Create(delegate
			{
				Observable.Concat(Easing.ObservableEase(Easing.Function.SineEaseIn, 5f, 0.1f, 0f).Do(delegate(float v)
				{
					RequestMusicVolume(v);
				}).AsUnitObservable(), Observable.Just(delegate
				{
					_musicAudioSource.Stop();
				})).Subscribe().AddTo(_disposables);
			});
		})).Subscribe().AddTo(_disposables);
	}

	/// <summary>
	/// Every fade step goes through here, so a muted player hears nothing even while fades run.
	/// </summary>
	private void RequestMusicVolume(float v)
	{
		if (PlayerPrefsData.Value.MusicMute)
		{
			_musicAudioSource.volume = 0f;
		}
		else
		{
			_musicAudioSource.volume = v;
		}
	}

	/// <summary>
	/// Destroying the root object also removes the music source and pooled sources parented under
	/// it.
	/// </summary>
	public void Dispose()
	{
		_disposables.Dispose();
		if (!_audioManagerObject.IsNull() && !_audioManagerObject.gameObject.IsNull())
		{
			_audioManagerObject.gameObject.SafeDestroy();
		}
		if (_musicDisposable != null)
		{
			_musicDisposable.Dispose();
		}
		_audioSourcePool.Dispose();
	}

	private Guid PlayAudioBlock(string audioBlockPath, bool isSFX, Transform parent = null, GameObject soundOrigin = null, float volumeMultiplier = 1f)
	{
		// The deferred replay reruns the whole method once ready, and its Guid is not passed back,
		// so the caller gets Guid.Empty for it.
		if (!_isReady)
		{
			WhenReady().Subscribe(delegate()
			{
				PlayAudioBlock(audioBlockPath, isSFX, parent, soundOrigin, volumeMultiplier);
			})
				.AddTo(_disposables);
			return Guid.Empty;
		}
		// Console variables can silence all effects on the host or on clients for testing.
		if ((Networking.IsHost && (bool)_muteHost) || (!Networking.IsHost && (bool)_muteClient))
		{
			return Guid.Empty;
		}
		if (string.IsNullOrEmpty(audioBlockPath))
		{
			return Guid.Empty;
		}
		Guid guidId = Guid.NewGuid();
		AudioSource audioSource = _audioSourcePool.Rent();
		// Registered before configuring, so the stop callbacks below can always find their entry.
		_rentedAudioSources.Add(guidId, new RentedAudio
		{
			audioSource = audioSource
		});
		if (parent.IsAlive())
		{
			audioSource.transform.parent = parent;
		}
		AudioBlock audioBlock = ResourceManager.LoadAsset<AudioBlock>(audioBlockPath);
		AudioClip clip = GetOneClip(audioBlock);
		audioSource.loop = audioBlock.Looping;
		if (audioSource.loop)
		{
			// Looping sources play until CancelSFX disposes this.
			_rentedAudioSources[guidId].disposable = Disposable.Create(delegate
			{
				StopPlaying(audioSource, guidId);
			});
		}
		else
		{
			// One-shot sources are returned after the clip length; a block with no clips gives a
			// zero delay and is returned almost at once.
			_rentedAudioSources[guidId].disposable = Observable.Delay(Observable.ReturnUnit(), TimeSpan.FromSeconds((clip != null) ? clip.length : 0f)).Subscribe(delegate()
			{
				StopPlaying(audioSource, guidId);
			});
		}
		audioSource.clip = clip;
		float pitchShiftMin = audioBlock.PitchShiftMin;
		float pitchShiftMax = audioBlock.PitchShiftMax;
		// For min 1.2 and max 0.8, max is raised to 1.2, so the pitch is exactly 1.2.
		if (pitchShiftMin > pitchShiftMax)
		{
			pitchShiftMax = pitchShiftMin;
			UnityEngine.Debug.LogError("Min shouldn't be greater than Max");
		}
		audioSource.pitch = UnityEngine.Random.Range(pitchShiftMin, pitchShiftMax);
		float volume = 0f;
		// Positional sounds start silent, and the timer below sets their first volume immediately.
		bool flag = soundOrigin.IsAlive();
		if (!flag)
		{
			// Non-positional volume ignores volumeMultiplier: an effect with block volume 0.5
			// plays at 0.3 × 0.5 = 0.15.
			volume = ((!isSFX) ? (0.1f * audioBlock.Volume) : (0.3f * audioBlock.Volume));
		}
		audioSource.volume = volume;
		audioSource.Play();
		if (flag)
		{
			// Fires at once and then every second, stopping once the source is no longer playing.
			Observable.Timer(TimeSpan.FromSeconds(0.0), TimeSpan.FromSeconds(1.0)).TakeUntil(UpdateManager.WhenAsObservable(() => !audioSource.isPlaying)).Subscribe(delegate()
			{
				IBattleGameState state = InstanceProvider.Get<IBattleGameState>();
				IBattleState battleState = InstanceProvider.Get<IBattleState>();
				float num = 1f;
				if (state != null && battleState != null && soundOrigin.IsAlive())
				{
					IHero hero = battleState.HeroForTeam(state.LocalTeam);
					// Horizontal distance only, because the vertical component is zeroed before
					// measuring.
					float value = (soundOrigin.transform.position - hero.GetPosition()).WithY(0f).MagApprox_XZ();
					// Within 5 units there is no falloff. Beyond that the factor also includes
					// volumeMultiplier, so at distance 10 with multiplier 2 the factor is 1 and
					// the volume is 0.3 × 1 × 2 × 1 = 0.6.
					if (value > 5f)
					{
						num = 5f * volumeMultiplier / value;
					}
				}
				float num2 = (!isSFX) ? 0.1f : 0.3f;
				volume = num2 * audioBlock.Volume * volumeMultiplier * num;
				audioSource.volume = volume;
			}).AddTo(_disposables);
		}
		return guidId;
	}

	/// <summary>
	/// Resets loop and parent before pooling, because a rented source may have been reparented or
	/// set looping.
	/// </summary>
	private void StopPlaying(AudioSource audioSource, Guid audioSourceGuid)
	{
		if (!(audioSourceGuid == Guid.Empty) && !audioSource.IsNull() && _rentedAudioSources.ContainsKey(audioSourceGuid))
		{
			audioSource.loop = false;
			audioSource.Stop();
			audioSource.transform.parent = _audioManagerObject;
			_audioSourcePool.Return(audioSource);
			_rentedAudioSources.Remove(audioSourceGuid);
		}
	}

	private AudioClip GetOneClip(AudioBlock audioBlock)
	{
		// Blocks with no clips give null, and playback then treats the clip length as zero.
		if (audioBlock.Clips.IsNull() || audioBlock.Clips.Length == 0)
		{
			return null;
		}
		// The integer overload excludes the upper bound, so three clips give index 0, 1 or 2.
		int num = UnityEngine.Random.Range(0, audioBlock.Clips.Length);
		return audioBlock.Clips[num];
	}

	/// <summary>
	/// Builds the root object, which survives scene loads, and the looping music source under it.
	/// The pool is created through the container so its own injected fields are filled. The pool
	/// then preloads 50 sources, after which the manager is ready.
	/// </summary>
	[Inject]
	private void OnInject()
	{
		_audioManagerObject = new GameObject("AudioManager").transform;
		UnityEngine.Object.DontDestroyOnLoad(_audioManagerObject);
		_musicAudioSource = new GameObject("MusicAudioSource").AddComponent<AudioSource>();
		_musicAudioSource.loop = true;
		_musicAudioSource.transform.parent = _audioManagerObject;
		_audioSourcePool = Instantiator.Instantiate<AudioSourcePool>();
		_audioSourcePool.PreloadAsync(50, 50).Subscribe(delegate()
		{
			_isReady = true;
		})
			.AddTo(_disposables);
		_muteHost = SmartConsole.CreateVariable("cheat.muteHost", "force host to mute", false);
		_muteClient = SmartConsole.CreateVariable("cheat.muteClient", "force client to mute", false);
	}

	/// <summary>
	/// Calls compile only when DEBUG_LOG is defined.
	/// </summary>
	[Conditional("DEBUG_LOG")]
	private void DebugLog(object msg)
	{
		DebugEx.Log(msg);
	}

	private Transform AudioManagerObject
	{
		get
		{
			return _audioManagerObject;
		}
	}

	private PlayerPrefsData<AudioManager_PlayerPrefsData> PlayerPrefsData
	{
		get
		{
			if (_playerPrefsData_internal.IsNull())
			{
				_playerPrefsData_internal = new PlayerPrefsData<AudioManager_PlayerPrefsData>("AudioManager");
			}
			return _playerPrefsData_internal;
		}
	}
}
