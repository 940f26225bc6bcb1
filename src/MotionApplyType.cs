/// <summary>
/// Which units a moving projectile hits; AreaEnemy when the design data names none.
/// </summary>
public enum MotionApplyType
{
	AreaEnemy,
	AreaLandEnemy
}
