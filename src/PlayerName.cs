/*
 * Shows the player's display name. The label follows name-change events and is also set once when
 * authentication completes.
 */
using System;
using TMPro;
using UniRx;
using UnityEngine;
using Zenject;

[RequireComponent(typeof(TextMeshProUGUI))]
public class PlayerName : MonoBehaviour
{
	[Inject(Id="FromComponent")]
	private TextMeshProUGUI Text;

	[Inject]
	private IGameSparksManager GameSparksManager;

	private CompositeDisposable _disposables = new CompositeDisposable();

	public PlayerName()
	{
	}

	private void OnDestroy()
	{
		this._disposables.Dispose();
	}

	private void Start()
	{
		this.GameSparksManager.ObserveDisplayNameChanged().Subscribe<string>((string name) => this.Text.text = name).AddTo(this._disposables);
		// The authentication callback is not added to _disposables. It reads the component through
		// this weak reference and does nothing once the component is no longer alive.
		WeakObject weakThis = new WeakObject(this);
		this.GameSparksManager.WhenAuthenticated(() => {
			if (weakThis.IsAlive)
			{
				weakThis.GetTarget<PlayerName>().Text.text = this.GameSparksManager.DisplayName;
			}
		});
	}
}
