/*
 * Declares a Zenject signal with no payload, named for starting a battle.
 */
using UnityEngine;

using Zenject;

public class StartBattleSignal : Signal< StartBattleSignal >
{
}
