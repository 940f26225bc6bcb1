/*
 * Shows the effect range for an ability from its AbilityData and a cursor GameObject, and hides it
 * again.
 */
using UnityEngine;

public interface IEffectRangeIndicator
{
    void Show(AbilityData abilityData, GameObject cursor);
    void Hide();
}
