/// <summary>
/// Settings for a generated ring mesh built from an outer and an inner circle.
/// </summary>
public interface ICircleMeshGenerator : ITransform {

	/// <summary>
	/// Radius of the circle ring.
	/// </summary>
	float Radius { get; set; }

	/// <summary>
	/// Width of the circle ring.
	/// </summary>
	float Width { get; set; }

	/// <summary>
	/// The amount of points on the outer circle (the inner one has the same amount).
	/// </summary>
	uint PointCount { get; set; }
}
