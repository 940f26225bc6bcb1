/// <summary>
/// Adds an overlay made from a prefab to its object.
/// </summary>
public interface IOverlayCreator
{
	IOverlayElement AddOverlay(string prefabPath);
}
