/*
 * Drives the paged front-end menu: page-change stream, jumps to screens or stores, settings, and
 * enabling or disabling snap buttons, hero and weapon buttons, the battle button and the main
 * panel. It also exposes the current page, unread message count, the HorizontalScrollSnap_Enhanced
 * pager and the settable battle button.
 */
using UnityEngine;
using System;
using UniRx;
using Zenject;
using UnityEngine.UI;
using Zenject.Identifier;

public interface IFrontEndGameState
{
	IObservable<int> ObservePageChanged();

	void SetChestOpenBlockerEnabled(bool enabled);

	void UpdateChestAreaFullUI();

	void DisableHorizontalSnapButtons();
	void EnableHorizontalSnapButtons();
	void DisableHeroSelectButton();
	void DisableWeaponSelectButton();
	void FreezeBattleButtonForAMoment();
	/// <summary>
	/// freezeDuration defaults to 0.5.
	/// </summary>
	void FreezeMainPanelForAMoment(float freezeDuration = 0.5f);
	/// <summary>
	/// duration defaults to 0.
	/// </summary>
	void EnableMainPanel(bool enabled, float duration = 0);
	void DisablePageChangeUI();
	/// <summary>
	/// Takes a screen index, unlike the five GoToScreen methods, which each fix one page and take a
	/// flag.
	/// </summary>
	void ForceGoToScreen(int screenIndex);
	void GoToSoftCurrencyStore();
	void GoToHardCurrencyStore();
	void ShowSettings();
	void GoToScreen0(bool enabled);
	void GoToScreen1(bool enabled);
	void GoToScreen2(bool enabled);
	void GoToScreen3(bool enabled);
	void GoToScreen4(bool enabled);

	int UnreadMessagesCount { get; }
	int CurrentPage {get;}
	HorizontalScrollSnap_Enhanced HorizontalScrollSnap {get;}
	Button BattleButton {get;set;}
}
