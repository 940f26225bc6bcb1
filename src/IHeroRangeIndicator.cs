using UnityEngine;

/// <summary>
/// range uses the same units as the hero's ranges.
/// </summary>
public interface IHeroRangeIndicator {
    void Show(float range);
    void Hide();
}
