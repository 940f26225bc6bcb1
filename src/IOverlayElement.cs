/// <summary>
/// An overlay that can be shown.
/// </summary>
public interface IOverlayElement
{
	void Show();
}
