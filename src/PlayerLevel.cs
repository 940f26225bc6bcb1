/*
 * Shows the player's level once the level manager is ready, by subscribing to its Level
 * observable. The stored level is zero-based, so a level of 0 displays as "1". Both the readiness
 * and the level subscriptions end when the object is destroyed.
 */
using System;
using TMPro;
using UniRx;
using UnityEngine;
using Zenject;

public class PlayerLevel : MonoBehaviour
{
	[Inject(Id="FromChildren")]
	private TextMeshProUGUI Text;

	[Inject]
	private IPlayerLevelManager PlayerLevelManager;

	private CompositeDisposable _disposables = new CompositeDisposable();

	public PlayerLevel()
	{
	}

	private void OnDestroy()
	{
		this._disposables.Dispose();
	}

	private void Start()
	{
		this.PlayerLevelManager.WhenReady().Subscribe<Unit>((Unit __) => this.PlayerLevelManager.Level.Subscribe<int>((int levelZeroIndexed) => this.Text.text = (levelZeroIndexed + 1).ToString()).AddTo(this._disposables)).AddTo(this._disposables);
	}
}
