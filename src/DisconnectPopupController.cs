using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tells the player that a match was lost to a disconnect. The back key does not close it; the
/// continue button raises Continue and the caller clears its stacks.
/// </summary>
public class DisconnectPopupController : MonoBehaviour, IMenuControllerParameters, IMenuControllerInitialize
{
	[SerializeField]
	GameObject _opponentDisconnectPanel;

	[SerializeField]
	GameObject _localDisconnectPanel;

	[SerializeField]
	Button _continueButton;

	CompositeDisposable _disposables = new CompositeDisposable();

	public object MenuParams { get; set; }

	Parameters Params { get { return (Parameters)MenuParams; } }

	public class Parameters
	{
		public string OpponentId;
		public bool Win;
		public bool OpponentDisconnect;
		public bool LocalDisconnect;
		public bool MatchStarted;
		public string AdditionalLog;

		public IObservable<Unit> ObserveContinue { get { return Observable.FromEvent(e => _onContinue += e, e => _onContinue -= e); } }
		public event Action _onContinue;
		public void Continue_Internal() { _onContinue.SafeEvaluate(); }
	}

	public void Initialize()
	{
		Debug.Log("DISCONNECT: " + Params.AdditionalLog + " opponent: " + Params.OpponentId + " win: " + Params.Win + " matchStarted: " + Params.MatchStarted);

		if (_opponentDisconnectPanel.IsAlive())
		{
			_opponentDisconnectPanel.SetActive(Params.OpponentDisconnect);
		}
		if (_localDisconnectPanel.IsAlive())
		{
			_localDisconnectPanel.SetActive(Params.LocalDisconnect);
		}

		_continueButton.OnClickAsObservable()
			.Take(1)
			.Subscribe(_ => Params.Continue_Internal())
			.AddTo(_disposables);
	}

	void OnDestroy()
	{
		_disposables.Dispose();
	}
}
