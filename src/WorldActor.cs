/*
 * Lets ability effects target a team as a whole. Damage and healing applied to this object are
 * passed to each entity whose IAbilityEffectHandler reports this object's team, while status
 * conditions stay in this object's own container. It never reports death and has no unit type.
 * UseAbility equips an ability on the injected controller and fires it at a world position with no
 * target.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

/// <summary>
/// Allows ability effects to be applied to parts of the game world,
/// forwarding them to the units of the same team.
/// </summary>
[RequireComponent(typeof(EntityTeam))]
[RequireComponent(typeof(StatusConditionContainer))]
public class WorldActor : MonoBehaviour, IWorldActor, IAbilityEffectHandler
{
    #region Dependencies [40]

    [Inject(Id = "FromComponent")]
    private EntityTeam EntityTeam;
    [Inject(Id = "FromComponent")]
    private IAbilityController AbilityController;
    [Inject]
    private IEntityManager EntityManager;
    #endregion

    #region Factory [40]

    [Inject(Id = "FromComponent")]
    public IStatusConditionContainer StatusConditionContainer { get; private set; }
    #endregion

    #region IAbilityEffectHandler implementation [40]

    public void ApplyDamage(float amount, bool suppressPinata = false, bool sendPinata = false, bool suppressFlash = false)
    {
        foreach (var handler in GetUnitsToApplyToInWorld(Team))
            handler.ApplyDamage(amount, suppressPinata, sendPinata, suppressFlash);
    }

    public void RestoreHealth(float amount)
    {
        foreach (var handler in GetUnitsToApplyToInWorld(Team))
            handler.RestoreHealth(amount);
    }

    public bool IsDead { get { return false; } }

    UnitType? IAbilityEffectHandler.UnitType { get { return null; } }

    private IEnumerable<IAbilityEffectHandler> GetUnitsToApplyToInWorld(Team team)
    {
        return ToIAbilityEffectHandlerWithTeam(EntityManager.Entities, team);
    }

    private IEnumerable<IAbilityEffectHandler> ToIAbilityEffectHandlerWithTeam<T>(IEnumerable<T> components, Team team) where T : Component
    {
        // Entities without an IAbilityEffectHandler are dropped. The query is lazy, so handlers
        // and their teams are read while the caller enumerates, not when the method returns.
        return components.Select(c => c.GetComponent<IAbilityEffectHandler>()).Where(h => h != null && h.Team == team);
    }

    public void ApplyStatusCondition(StatusConditionParameters parameters)
    {
        StatusConditionContainer.AddStatusCondition(parameters);
    }

    public void RemoveStatusCondition(StatusConditionParameters parameters)
    {
        StatusConditionContainer.RemoveStatusCondition(parameters);
    }
    #endregion

    public void UseAbility(string abilityId, Vector3 worldPosition)
    {
        AbilityController.EquipAbility(abilityId);
        // Equipping first ensures the controller holds the ability before it is used.
        AbilityController.UseAbility(abilityId, worldPosition, null);
    }

    /// <summary>
    /// With no EntityTeam injected the team is Team.None, and forwarding then reaches only handlers
    /// whose team is also None.
    /// </summary>
    public Team Team { get { return (EntityTeam == null) ? Team.None : EntityTeam.Team; } }
}
