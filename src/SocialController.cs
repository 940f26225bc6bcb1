/*
 * Drives the social login buttons: it toggles a service's connection when that service's button
 * message arrives and shows connected or disconnected art. Setup on injection builds a per-service
 * table, wires message and connection-change streams for supported services, and draws every
 * button. A toggle raises a blocking spinner popup, starts a timeout and connects or disconnects.
 * The result, the timeout or a Facebook cancellation ends the wait. A successful change clears the
 * popup stack, then either restarts the client or, for Google Play, shows a success popup instead.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

[RequireComponent(typeof(TransformMessaging.ObservableListener))]
public class SocialController : MonoBehaviour
{
	/// <summary>
	/// Per-service settings: whether the controller listens for the service, the message name its
	/// button sends, the button object, and its connected and disconnected sprites.
	/// </summary>
	private class SocialServiceData
	{
		public bool Supported;
		public string ObserveMessage;
		public GameObject GO;
		public Button Button;
		public Sprite ConnectedSprite;
		public Sprite DisconnectedSprite;
	}

	[SerializeField] GameObject _facebookButton;
	[SerializeField] GameObject _gameCenterButton;
	[SerializeField] GameObject _googlePlayButton;

	[SerializeField] Sprite _facebookConnected;
	[SerializeField] Sprite _facebookDisconnected;
	[SerializeField] Sprite _googlePlayConnected;
	[SerializeField] Sprite _googlePlayDisconnected;
	[SerializeField] Sprite _gameCenterConnected;
	[SerializeField] Sprite _gameCenterDisconnected;

	const bool kUsingGameCenter = false;
	const bool kUsingGooglePlay = true;

	[Inject(Id = "PopupStack")] IMenuStack PopupStack;
	[Inject] IExceptionHandler ExceptionHandler;
	[Inject] ISocialManager SocialManager;
	[Inject] ITimerManager TimerManager;
	[Inject] ILocalizationManager LocalizationManager;
	[Inject] IDesignDataManager DesignDataManager;

	readonly Color kEnabledColor = Color.green;
	readonly Color kEnableInProgressColor = Color.yellow;
	readonly Color kDisabledColor = Color.white;

	CompositeDisposable _disposables = new CompositeDisposable();
	bool _inputBlocked;
	IDisposable _connectionDisposable;
	IDisposable _timeoutDisposable;
	/// <summary>
	/// The wait before a connect or disconnect counts as failed. It is replaced from design data on
	/// injection and defaults to 30.
	/// </summary>
	float _requestTimeout = 30;

	Dictionary<SocialServiceType, SocialServiceData> _dataForSocialServiceType;

	[Inject]
	void OnInject(ISocialManager SocialManager)
	{
		_inputBlocked = false;
		_requestTimeout = DesignDataManager.GetCachedValue<float>("Social.RequestTimeout", 30);
		
		_dataForSocialServiceType = new Dictionary<SocialServiceType, SocialServiceData>
		{
			{
				SocialServiceType.Facebook, 
				new SocialServiceData 
				{
					Supported = true,
					ObserveMessage = "Facebook",
					GO = _facebookButton,
					Button = _facebookButton.GetComponentInChildren<Button>(),
					ConnectedSprite = _facebookConnected, 
					DisconnectedSprite = _facebookDisconnected
				}
			},
			{
				SocialServiceType.GameCenter,
				new SocialServiceData
				{
					Supported = false,
					ObserveMessage = "GameCenter",
					GO = _gameCenterButton,
					Button = _gameCenterButton.GetComponentInChildren<Button>(),
					ConnectedSprite = _gameCenterConnected,
					DisconnectedSprite = _gameCenterDisconnected
				}
			},
			{
				SocialServiceType.GooglePlay,
				new SocialServiceData
				{
					Supported = true,
					ObserveMessage = "GooglePlay",
					GO = _googlePlayButton,
					Button = _googlePlayButton.GetComponentInChildren<Button>(),
					ConnectedSprite = _googlePlayConnected,
					DisconnectedSprite = _googlePlayDisconnected
				}
			}
		};

		var listener = this.RequireComponent<TransformMessaging.ObservableListener>();
		foreach (var kp in _dataForSocialServiceType)
		{
			var serviceType = kp.Key;
			var data = kp.Value;
			// The unsupported entry gets no listeners. The UpdateButton call below still runs for
			// it and hides its button, since IsValidButton rejects it.
			if (data.Supported)
			{
				listener.ObserveMessage(data.ObserveMessage)
				.Subscribe(_ =>
					{
						ToggleButton(serviceType);
					}).AddTo(_disposables);

				SocialManager.ObserveConnectionChanged(serviceType)
				.Subscribe(_ =>
					{
						UpdateButton(serviceType);
					}).AddTo(_disposables);
			}
			UpdateButton(serviceType);
		}

		// Facebook cancellation comes from a static stream on its handler rather than through
		// SocialManager. It ends the wait without any result.
		SocialServiceHandler_Facebook.ObserveConnectionCancelled()
		.Subscribe(_ =>
			{
				OnConnectionCancelled();
			}).AddTo(_disposables);
	}

	/// <summary>
	/// Hides buttons that IsValidButton rejects; otherwise it shows the connected sprite when
	/// SocialManager reports the service in use. It also drops any blocker popup, so a
	/// connection-change event ends a pending wait.
	/// </summary>
	void UpdateButton(SocialServiceType socialServiceType)
	{
		var data = _dataForSocialServiceType[socialServiceType];
		var go = data.GO;
		var button = data.Button;

		// A null object logs a warning and leaves the input block untouched.
		if (go.IsNull())
		{
			Debug.LogWarning("Button for SocialServiceType ["+socialServiceType+"] is null");
			return;
		}

		if (!IsValidButton(socialServiceType))
		{
			go.SetActive(false);
			return;
		}

		go.SetActive(true);

		if (SocialManager.UsingService(socialServiceType))
		{
			button.image.sprite = data.ConnectedSprite;
		}
		else
		{
			button.image.sprite = data.DisconnectedSprite;
		}
		UnblockInput();
	}

	bool IsValidButton(SocialServiceType socialServiceType)
	{
		// Only the Facebook and Google Play buttons are shown; every other type returns false.
		if (socialServiceType == SocialServiceType.Facebook)
		{
			return true;
		}

		if (socialServiceType == SocialServiceType.GooglePlay)
		{
			return true;
		}

		return false;
	}
	
	void OnDestroy()
	{
		if (_disposables != null)
		{
			_disposables.Dispose();
		}
		
		if (_connectionDisposable != null)
		{
			_connectionDisposable.Dispose();
			_connectionDisposable = null;
		}

		if (_timeoutDisposable != null)
		{
			_timeoutDisposable.Dispose();
			_timeoutDisposable = null;
		}
	}

	/// <summary>
	/// Disconnects a service that is in use, or connects one that is not. Both branches block input
	/// first, replace any earlier timeout and request subscription, then wait, so each new toggle
	/// drops the previous request's callback.
	/// </summary>
	void ToggleButton(SocialServiceType socialServiceType)
	{
		// A Google Play success shows a popup instead of restarting the client.
		var forceManualRestart = (socialServiceType == SocialServiceType.GooglePlay);
		if (SocialManager.UsingService(socialServiceType))
		{
			BlockInput();
			
			if (_timeoutDisposable != null)
			{
				_timeoutDisposable.Dispose();
				_timeoutDisposable = null;
			}
			// On timeout the change is treated as a failure, which unblocks input. An info popup
			// with a per-service title and a shared message is then pushed.
			_timeoutDisposable = TimerManager.ObserveAfter(_requestTimeout)
				.Subscribe(_ =>
				{
					ReactToConnectionChange(false, forceManualRestart);
					
					var title = string.Empty;
					var message = LocalizationManager.Localize("social_fail_message");
					switch (socialServiceType)
					{
					case SocialServiceType.Facebook:
						title = LocalizationManager.Localize("social_facebook_fail_title");
						break;
					case SocialServiceType.GooglePlay:
						title = LocalizationManager.Localize("social_googleplay_fail_title");
						break;
					case SocialServiceType.GameCenter:
						title = LocalizationManager.Localize("social_gamecenter_fail_title");
						break;
					default:
						title = LocalizationManager.Localize("social_generic_fail_title");
						break;
					}

					var infoPopupParams = new InfoController.InfoParams
					{
						Title = title,
						Message = message,
						CloseByTap = true
					};

					PopupStack.PushMenu("Popups/InfoPopup", infoPopupParams, true);
				});

			if (_connectionDisposable != null)
			{
				_connectionDisposable.Dispose();
				_connectionDisposable = null;
			}
			_connectionDisposable = SocialManager.DisconnectService(socialServiceType)
			.Subscribe(success =>
				{
					ReactToConnectionChange(success, forceManualRestart);
				});
		}
		else
		{
			BlockInput();

			if (_timeoutDisposable != null)
			{
				_timeoutDisposable.Dispose();
				_timeoutDisposable = null;
			}
			_timeoutDisposable = TimerManager.ObserveAfter(_requestTimeout)
				.Subscribe(_ =>
				{
					ReactToConnectionChange(false, forceManualRestart);
					
					var title = string.Empty;
					var message = LocalizationManager.Localize("social_fail_message");
					switch (socialServiceType)
					{
					case SocialServiceType.Facebook:
						title = LocalizationManager.Localize("social_facebook_fail_title");
						break;
					case SocialServiceType.GooglePlay:
						title = LocalizationManager.Localize("social_googleplay_fail_title");
						break;
					case SocialServiceType.GameCenter:
						title = LocalizationManager.Localize("social_gamecenter_fail_title");
						break;
					default:
						title = LocalizationManager.Localize("social_generic_fail_title");
						break;
					}

					var infoPopupParams = new InfoController.InfoParams
					{
						Title = title,
						Message = message,
						CloseByTap = true
					};

					PopupStack.PushMenu("Popups/InfoPopup", infoPopupParams, true);
				});

			if (_connectionDisposable != null)
			{
				_connectionDisposable.Dispose();
				_connectionDisposable = null;
			}
			// Any status other than Failed counts as connected.
			_connectionDisposable = SocialManager.ConnectService(socialServiceType)
			.Subscribe(success =>
				{
					ReactToConnectionChange((success != AuthenticationStatus.Failed), forceManualRestart);
				});
		}
	}

	/// <summary>
	/// Drops the pending request and the timeout without a result, so no restart and no failure
	/// popup follow.
	/// </summary>
	void OnConnectionCancelled()
	{
		if (_connectionDisposable != null)
		{
			_connectionDisposable.Dispose();
			_connectionDisposable = null;
		}

		if (_timeoutDisposable != null)
		{
			_timeoutDisposable.Dispose();
			_timeoutDisposable = null;
		}

		UnblockInput();
	}

	/// <summary>
	/// Always cancels the timeout first, so it cannot fire after a result. On success the whole
	/// popup stack, blocker included, is cleared, so _inputBlocked is reset directly instead of
	/// popping. On failure the blocker is popped and nothing else happens.
	/// </summary>
	void ReactToConnectionChange(bool success, bool forceManualRestart = false)
	{
		if (_timeoutDisposable != null)
		{
			_timeoutDisposable.Dispose();
			_timeoutDisposable = null;
		}

		if (success)
		{
			PopupStack.Clear();
			_inputBlocked = false;
		}
		else
		{
			UnblockInput();
			return;
		}

		RestartOnSuccess(success, forceManualRestart);
	}

	/// <summary>
	/// Calls to this compile away unless the DEBUG_LOG symbol is defined.
	/// </summary>
	[System.Diagnostics.Conditional("DEBUG_LOG")]
	void DebugLog(string method, object msg)
	{
		Debug.LogFormat("SocialController.{0}: {1}", method, msg);
	}

	void BlockInput()
	{
		// Returns early when a blocker is already up, so repeated toggles push only one.
		if (_inputBlocked)
		{
			return;
		}
		
		var blockerParams = new BlockerPopupController.PopupParams
		{
			ShowSpinner = true
		};
		PopupStack.PushMenu("Popups/BlockerPopup", blockerParams, true);
		_inputBlocked = true;
	}

	void UnblockInput()
	{
		// Pops only when this controller pushed a blocker, so the extra UnblockInput calls from
		// UpdateButton leave other popups alone.
		if (!_inputBlocked)
		{
			return;
		}
		
		PopupStack.PopMenu(true);
		_inputBlocked = false;
	}

	/// <summary>
	/// Does nothing when success is false. When forceManualRestart is set, a popup that can't be
	/// closed by tapping is shown; otherwise the client restarts.
	/// </summary>
	void RestartOnSuccess(bool success, bool forceManualRestart = false)
	{
		if (success)
		{
			if (forceManualRestart)
			{
				var infoPopupParams = new InfoController.InfoParams
				{
					Title = LocalizationManager.Localize("generic_succeeded"),
					Message = LocalizationManager.Localize("error_reconnect_fail_appendix"),
					CloseByTap = false
				};

				PopupStack.PushMenu("Popups/InfoPopup", infoPopupParams, true);
			}
			else
			{
				ExceptionHandler.RestartClient("SocialController.cs", true);
			}
		}
	}
}
