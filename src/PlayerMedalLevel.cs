/*
 * Shows the name of the player's current medal level. On each medal count emission it localizes
 * the level's description key and keeps only the text before the first period. The single
 * subscription is disposed on destroy, but only if Start has created it.
 */
using System;
using TMPro;
using UniRx;
using UnityEngine;
using Zenject;

[RequireComponent(typeof(TextMeshProUGUI))]
public class PlayerMedalLevel : MonoBehaviour
{
	private IDisposable _disposable;

	[Inject(Id="FromComponent")]
	private TextMeshProUGUI Text;

	[Inject]
	private IMedalsManager MedalsManager;

	[Inject]
	private ILocalizationManager LocalizationManager;

	public PlayerMedalLevel()
	{
	}

	private void OnDestroy()
	{
		if (this._disposable != null)
		{
			this._disposable.Dispose();
		}
	}

	private void Start()
	{
		// The emitted count is ignored; the level is read from MedalsLevel each time.
		this._disposable = this.MedalsManager.ObserveMedalsCount().Subscribe<int>((int _) => {
			string str = this.LocalizationManager.Localize(this.MedalsManager.DescriptionKeyForMedalLevel(this.MedalsManager.MedalsLevel));
			int num = str.IndexOf('.');
			if (num >= 0)
			{
				str = str.Substring(0, num);
			}
			this.Text.text = str;
		});
	}
}
