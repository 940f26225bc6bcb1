/// <summary>
/// Key of an entity's spawn parameters; sent over the network as a byte.
/// </summary>
public enum EntityParameterType
{
	None,
	Entity,
	Actor,
	AbilityEffect,
	Projectile
}
