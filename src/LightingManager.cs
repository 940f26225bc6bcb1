/// <summary>
/// Holds the scene's lighting component; LightingManagerInstance sets it in Awake.
/// </summary>
public static class LightingManager
{
	public static LightingManagerInstance Instance;
}
