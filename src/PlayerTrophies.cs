/*
 * Shows the player's medal count in a text label and updates it each time the medals manager
 * reports a new count.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Zenject;

[RequireComponent(typeof(TextMeshProUGUI))]
public class PlayerTrophies : MonoBehaviour
{
	[Inject(Id = "FromComponent")] TextMeshProUGUI Text;

	[Inject] IMedalsManager MedalsManager;

	IDisposable _disposable;

	void Start()
	{
		_disposable = MedalsManager.ObserveMedalsCount()
			.Subscribe(count =>
				{
					Text.text = count.ToString();
				});
	}

	void OnDestroy()
	{
		// Null if the object is destroyed before Start has run.
		if (_disposable != null)
		{
			_disposable.Dispose();
		}
	}
}
