/*
 * Declares factories for linear and eased curves between two time-value keys.
 */
using UnityEngine;

public interface IAnimationCurve {
AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd);
AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd);
}
