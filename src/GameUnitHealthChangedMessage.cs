/*
 * Carries a game unit and the health change attempted on it.
 */
using UnityEngine;

public class GameUnitHealthChangedMessage
{
    public IGameUnit GameUnit;
    public float AttemptedChange;
}
