/*
 * Maps game-level avoidance settings onto the RVOController. Each setter stores its value and
 * reapplies both the layer this unit occupies and the layers it steers around.
 */
using UnityEngine;
using Zenject;
using Pathfinding.RVO;

[RequireComponent(typeof(Actor))]
[RequireComponent(typeof(RVOController))]
public class UnitAvoidance : MonoBehaviour, IUnitAvoidance
{
    [Inject(Id="FromComponent")]
    RVOController RVOController;

    private RVOLayer _collidesWith;
    private RVOLayer _layer;

    private bool _avoidOthers = true;
    private bool _othersAvoidThis = true;

    public RVOGameLayer Layer
    {
        set { _layer = (RVOLayer)value; UpdateAvoidance(); }
    }
    public RVOGameLayer CollidesWith
    {
        set { _collidesWith = (RVOLayer)value; UpdateAvoidance(); }
    }

    public bool AvoidOthers
    {
        set { _avoidOthers = value; UpdateAvoidance(); }
    }

    public bool OthersAvoidThis
    {
        set { _othersAvoidThis = value; UpdateAvoidance(); }
    }

    private void UpdateAvoidance()
    {
        // Turning a flag off writes the default RVOLayer but keeps the stored layer, so turning it
        // back on restores the last layer that was set.
        RVOController.layer = _othersAvoidThis ? _layer : default(RVOLayer);
        RVOController.collidesWith = _avoidOthers ? _collidesWith : default(RVOLayer);
    }
}
