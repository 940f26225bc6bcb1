using System.Collections.Generic;

/// <summary>
/// Projectiles by projectile id, from DataFiles/projectileData.json.
/// </summary>
public class ProjectileDataTable : Dictionary<string, ProjectileData>
{
}
