/*
 * Holds which DecksManagersType is current, settable so the active decks manager can be switched.
 */
using UnityEngine;
using UniRx;
using Zenject.Identifier;

public interface IDecksManagerExchanger
{
	DecksManagersType CurrentManagerType { get; set; }
}
