/// <summary>
/// Lets a menu stack set up a controller once its menu is loaded and its parameters are set.
/// </summary>
public interface IMenuControllerInitialize
{
	void Initialize();
}
