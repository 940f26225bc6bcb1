/*
 * Movement agent that can be enabled or disabled and given or cleared a target, with checks for
 * finishing a path and for being within stopping distance of a point.
 */
using UnityEngine;

public interface IRVOAgent
{
    bool FinishedPathing { get; }
    bool CloseEnoughToPointToStop(Vector3 point);
    float StoppingDistance { get; }
    void SetEnabled(bool enabled);
    void SetTarget(Vector3 target);
    void ClearTarget();
}
