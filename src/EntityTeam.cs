/*
 * Holds an entity's team, reset from the spawn parameters each time the entity is initialized.
 * Other components, such as Creep, read it through Team.
 */
using UnityEngine;
using Zenject;

[RequireComponent(typeof(Entity))]
public class EntityTeam : MonoBehaviour
{
    [Inject(Id = "FromComponent")]
    private IEntity Entity;
    [Inject]
    private INetworkSerializer NetworkSerializer;

    public Team Team { get; set; }

    [Inject]
    private void OnInject()
    {
        Entity.OnInitialized += Initialize;
    }

    private void Initialize(object parameters)
    {
        Team = EntityParametersUtility.GetTeam(parameters);
    }
}
