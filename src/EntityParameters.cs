/// <summary>
/// A keyed set of entity payloads: at most one Entity, Actor, AbilityEffect and Projectile record,
/// each stored under its EntityParameterType. The constructor sorts the given records by their
/// exact runtime type through ToParameterType. A type not in that list maps to None, and with it
/// the factory returns null. On decoding, the base class calls NetworkDataFactory for each type
/// byte it reads to create an empty record to fill. The typed properties return the stored record,
/// or null when none of that type is present.
/// </summary>
public class EntityParameters : NetworkDataCollection<EntityParameterType>
{
    public EntityParameters(params INetworkData[] args)
        : base(NetworkDataFactory, ToParameterType, args)
    {

    }

    public EntityNetworkData EntityNetworkData { get { return Get<EntityNetworkData>(EntityParameterType.Entity); } }
    public ActorNetworkData ActorNetworkData { get { return Get<ActorNetworkData>(EntityParameterType.Actor); } }
    public AbilityEffectNetworkData AbilityEffectNetworkData { get { return Get<AbilityEffectNetworkData>(EntityParameterType.AbilityEffect); } }
    public ProjectileNetworkData ProjectileNetworkData { get { return Get<ProjectileNetworkData>(EntityParameterType.Projectile); } }

    static INetworkData NetworkDataFactory(EntityParameterType type)
    {
        switch (type)
        {
            case EntityParameterType.Entity:
                return new EntityNetworkData();
            case EntityParameterType.Actor:
                return new ActorNetworkData();
            case EntityParameterType.AbilityEffect:
                return new AbilityEffectNetworkData();
            case EntityParameterType.Projectile:
                return new ProjectileNetworkData();
            default:
                return null;
        }
    }

    static EntityParameterType ToParameterType(INetworkData networkData)
    {
        var type = networkData.GetType();

        if (type == typeof(EntityNetworkData))
            return EntityParameterType.Entity;
        if (type == typeof(ActorNetworkData))
            return EntityParameterType.Actor;
        if (type == typeof(AbilityEffectNetworkData))
            return EntityParameterType.AbilityEffect;
        if (type == typeof(ProjectileNetworkData))
            return EntityParameterType.Projectile;

        return EntityParameterType.None;
    }
}
