/// <summary>
/// Marks a collider shape as static or not and links it to the game unit it belongs to.
/// </summary>
public interface IShapeCollider
{
	bool Static { get; set; }

	IGameUnit GameUnit { get; }
}
