/*
 * Declares calls that show floating text, whole numbers, damage or heal values at world positions,
 * and exposes the damage and heal colors.
 */
using UnityEngine;

public interface IPinataTextManager
{
    void ShowTextAt(string text, Vector3 worldPosition, Color? color = null);

    void ShowNumberAt(int number, Vector3 worldPosition, Color? color = null);

    void ShowDamageAt(float damage, Vector3 worldPosition);

    void ShowHealAt(float heal, Vector3 worldPosition);

    Color DamageColor { get; }

    Color HealColor { get; }
}
