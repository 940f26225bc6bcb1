/// <summary>
/// Planar sync state: X and Z position and velocity plus one rotation float, with no Y component.
/// </summary>
public interface IEntityTransformSyncDataSource
{
	float PositionX { get; set; }
	float PositionZ { get; set; }

	float VelocityX { get; set; }
	float VelocityZ { get; set; }

	float Rotation { get; set; }
}
